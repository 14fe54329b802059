// Stand-in for the Infragistics IKeyedSubObject, written for this project.
namespace Infragistics.Shared
{
    /// <summary>An object of a keyed collection (a grid column): its key.</summary>
    public interface IKeyedSubObject
    {
        string Key { get; }
    }
}
