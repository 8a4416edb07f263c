namespace PADataCenterCommon
{
    /// <summary>The first data byte of an electronic purse request.</summary>
    public enum EElectronicPurseCommand : byte
    {
        BOARD_TEST = 1,
    }

    /// <summary>The first data byte of a parking request.</summary>
    public enum EParkingCommand : byte
    {
        PARKING_USER_CODE_CHECKING = 1,
        PARKING_ACCOUNT_CHECKING = 2,
        PARKING_REQUEST_FOR_CARD_INFORMATION = 3,
    }
}
