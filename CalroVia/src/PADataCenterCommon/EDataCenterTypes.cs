namespace PADataCenterCommon
{
    /// <summary>
    /// Month of a timetable item; the editors store the combo index, so 0 is every month and 1 to
    /// 12 are the months.
    /// </summary>
    public enum EMonthType : byte
    {
        AllMonths,
        January,
        February,
        March,
        April,
        May,
        June,
        July,
        August,
        September,
        October,
        November,
        December,
    }

    /// <summary>
    /// Day of a timetable item; 0 is every day, then Monday to Sunday.
    /// </summary>
    public enum EDayType : byte
    {
        AllDays,
        Monday,
        Tuesday,
        Wednesday,
        Thursday,
        Friday,
        Saturday,
        Sunday,
    }

    /// <summary>
    /// Which devices a synchronization item goes to.
    /// </summary>
    public enum ETargetType : byte
    {
        All,
        DeviceType,
        StaticID,
        DeviceName,
    }

    public enum EScheduleTaskType : byte
    {
        EXPORT_DATA,
    }
}
