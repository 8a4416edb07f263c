/*
 * Byte-backed status values; Unknown is 0, the default for an unset field.
 */
namespace RaldeRio
{
    public enum DataCenterStatus : byte
    {
        Unknown,
        DatabaseNotAttached,
        InvalidDatabaseStructure,
        InvalidConnectionString,
        Succeed
    }
}
