// Stand-in for the IronSource ads SDK: the project calls nothing, this only makes the namespace exist.
namespace IronSource
{
    public static class IronSourceStandIn { }
}
