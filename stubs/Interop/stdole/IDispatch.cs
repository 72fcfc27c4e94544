// Stands in for stdole.IDispatch of the old stdole PIA (the stdole 17.14 package has no such type).
namespace stdole
{
    /// <summary>Marker only: CommandManager lists it and implements no members.</summary>
    public interface IDispatch
    {
    }
}
