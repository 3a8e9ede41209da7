namespace BriveDex
{
    /// <summary>
    /// Where StationMasterAdifRecord's parser is within an ADIF record.
    /// </summary>
    internal enum ParseState
    {
        LookingForStartOfRecord,
        FieldName,
        FieldLen,
        Data
    }
}
