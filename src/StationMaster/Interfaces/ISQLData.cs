namespace StationMaster.Interfaces
{
    /// <summary>
    /// Marks the contact log's data layer.
    /// </summary>
    public interface ISQLData
    {
    }
}
