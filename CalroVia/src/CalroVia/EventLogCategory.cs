/*
 * Numbers for event log categories: MainService logs under 1 and CMonitorSingleConnectionJobClass
 * under 100, which keeps the two apart.
 */
using System.Xml.XPath;
using System.ServiceProcess;

namespace CalroVia
{
	// =============================================================================================

	public enum EventLogCategory : int
	{
		MainService = 1,
		CMonitorSingleConnectionJobClass = 100,
	}

	// =============================================================================================
}
