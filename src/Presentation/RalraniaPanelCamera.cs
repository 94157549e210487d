/// <summary>
/// The camera that draws panel shots; the "PanelCamera" resource holds one.
/// </summary>
public class RalraniaPanelCamera : CameraSingleton<RalraniaPanelCamera>
{
}
