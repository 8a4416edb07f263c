namespace CalroVia
{
	/// <summary>
	/// Unknown is the only task type. RaiseHostToClient uses it for malformed command responses.
	/// </summary>
	public enum ETaskType : byte
	{
		Unknown,
	}

	public enum ETaskState : byte
	{
		Done,
		Failed,
		Timeout,
	}

	/// <summary>
	/// Selects which client callback receives a message. Each client keeps one delegate per value.
	/// </summary>
	public enum EHostToClientDelegateType
	{
		CommandResponse,
		DeviceServiceMonitoring,
	}
}
