/*
 * Custom command codes for two services, each counting up by one from 128. RereadScheduleItems is
 * therefore 135 and MessageLevelChanged is 131.
 */
namespace CalroVia
{
	public enum CustomServiceCommand : byte
	{
		StartServiceStatusMonitoring = 128,
		StopServiceStatusMonitoring,
		AboutCalviTroCompany,
		RestartManualDetectionDevice,
		RereadSynchronizationItems,
		RereadSynchronizationOptions,
		CalculateConnectionString,
		RereadScheduleItems,
	}

	public enum CustomAgentServiceCommand : byte
	{
		About = 128,
		RefreshAgentServiceProperties,
		TimeIntervalChanged,
		MessageLevelChanged,
	}
}
