namespace CalroVia
{
	/// <summary>
	/// RaiseHostToClient uses Unknown for malformed command responses.
	/// </summary>
	public enum ETaskType : byte
	{
		Unknown,
		SynchronizationItem,
	}

	public enum ETaskState : byte
	{
		Done,
		Failed,
		Timeout,
		Idle,
	}

	/// <summary>
	/// Selects which client callback receives a message. Each client keeps one delegate per value.
	/// </summary>
	public enum EHostToClientDelegateType
	{
		CommandResponse,
		DeviceServiceMonitoring,
		RefreshDataCenterServiceStatus,
		// A completed query of the data center service is a command response.
		QueryComplete = CommandResponse,
	}
}
