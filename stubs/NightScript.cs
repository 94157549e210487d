// Stand-in for the NightScript graph-script engine: a component that runs a list of command steps on a coroutine; not the studio's engine.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace NightTools.NightScript
{
    using Step = Func<ScriptThreadMetaData, object>;

    public class ScriptThread { public NightScript scriptRef; }

    public class ScriptThreadMetaData
    {
        Dictionary<string, object> data = new Dictionary<string, object>();
        public ScriptThread threadRef;
        public bool isCancelled;
        public event Action onHardCancelled;
        public void HardCancel() { onHardCancelled?.Invoke(); }
        public T GetMetaData<T>(string key) { object v; return data.TryGetValue(key, out v) ? (T)v : default(T); }
        public void SetMetaData<T>(string key, T value) { data[key] = value; }
        public void TriggerParallelThread(int index) { if (threadRef != null) threadRef.scriptRef.RunParallel(index, this); }
    }

    public class NightScript : MonoBehaviour
    {
        public List<Step> steps = new List<Step>(), parallel = new List<Step>();
        public bool isBusy { get; private set; }
        Dictionary<int, ScriptThreadMetaData> meta = new Dictionary<int, ScriptThreadMetaData>();
        ScriptThreadMetaData cur;
        ScriptThread thread;
        int at, gen, halt; // halt: 1 soft pause pending, 2 soft stop pending
        bool paused;

        public NightScript Add(Step step) { steps.Add(step); return this; }
        public NightScript Add(Action step) { return Add(m => { step(); return null; }); }

        public void Run() { End(2); thread = new ScriptThread { scriptRef = this }; Go(); }
        public void Resume()
        {
            if (isBusy) { if (halt == 1) { halt = 0; cur.isCancelled = false; } }
            else if (paused) { paused = false; Go(); }
        }
        public void Pause(bool soft) { Halt(soft, 1); }
        public void Stop(bool soft) { Halt(soft, 2); }

        void Halt(bool soft, int mode)
        {
            if (!isBusy) { if (mode == 2) End(2); return; }
            if (soft) { cur.isCancelled = true; halt = Math.Max(halt, mode); return; }
            isBusy = false; End(mode);
            cur.HardCancel();
        }
        void End(int mode)
        {
            gen++; halt = 0; paused = mode == 1;
            if (mode != 1) { at = 0; meta.Clear(); }
        }
        void Go() { isBusy = true; StartCoroutine(Loop(gen)); }
        void OnDestroy() { isBusy = false; }

        internal void RunParallel(int i, ScriptThreadMetaData m)
        {
            if (i < parallel.Count && parallel[i] != null) StartCoroutine(Drive(parallel[i](m) as IEnumerator, () => false));
        }

        // Steps nested IEnumerators itself so a hard stop ends them at the next frame.
        static IEnumerator Drive(IEnumerator e, Func<bool> stopped)
        {
            var s = new Stack<IEnumerator>();
            if (e != null) s.Push(e);
            while (s.Count > 0 && !stopped())
            {
                var t = s.Peek();
                if (!t.MoveNext()) { s.Pop(); continue; }
                var c = t.Current as IEnumerator;
                if (c != null) s.Push(c); else yield return t.Current;
            }
        }

        IEnumerator Loop(int g)
        {
            Func<bool> stopped = () => g != gen;
            while (at < steps.Count)
            {
                if (!meta.TryGetValue(at, out cur)) meta[at] = cur = new ScriptThreadMetaData { threadRef = thread };
                cur.isCancelled = false;
                var d = Drive(steps[at](cur) as IEnumerator, stopped);
                while (d.MoveNext()) yield return d.Current;
                if (stopped()) yield break;
                if (halt > 0) { isBusy = false; End(halt); yield break; }
                at++;
            }
            isBusy = false;
            End(0);
        }
    }

    public class NightScriptPlayer : MonoBehaviour
    {
        public List<NightScript> scripts = new List<NightScript>();
        NightScript cur;
        int gen;

        public void Run() { StartCoroutine(Play(++gen)); }
        public void Stop(bool soft)
        {
            gen++;
            if (cur != null && cur.isBusy) cur.Stop(soft);
        }
        IEnumerator Play(int g)
        {
            for (int i = 0; i < scripts.Count && g == gen; i++)
            {
                cur = scripts[i];
                cur.Run();
                while (cur.isBusy && g == gen) yield return null;
            }
        }
    }

    public class CommandCategoryAttribute : Attribute { public CommandCategoryAttribute(string c) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class ParameterClassTypeAttribute : Attribute { public ParameterClassTypeAttribute(string p, Type t) { } }
    public class DepricatedAttribute : Attribute { }
    public class DirectorEssentialAttribute : Attribute { public DirectorEssentialAttribute(string k) { } }
    public class AnimatorStateParameter { }
    public class AnimatorLayerParameter { }
    public class AnimatorTriggerParameter { }
    public class CharacterSelectionParameter { }
    public class SceneSelectionParameter { }
    public class PackageSelectionParameter { }
    public class DialogLinesListParameter { }
    public class GlobalVariableIntParameter { }
    public class GlobalVariableFloatParameter { }
    public class GlobalVariableBoolParameter { }
    public class GlobalVariableStringParameter { }
}

namespace NightTools.Core.Graphs
{
    public class NodeWidthAttribute : Attribute { public NodeWidthAttribute(int w) { } }
    public class NodePainterTypeAttribute : Attribute { public NodePainterTypeAttribute(string p) { } }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class HideParamPortAttribute : Attribute { public HideParamPortAttribute(string p) { } }
    public class HideNextLastPortsAttribute : Attribute { }
    public class AlwaysActiveAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)] public class ParamDisplayNameAttribute : Attribute { public ParamDisplayNameAttribute(string p, string n) { } }
    public class VariableChoiceNodeAttribute : Attribute { public VariableChoiceNodeAttribute(string p, float a, float b) { } }
}
