/*
 * The one callback type used in both directions, carrying a single CommunicationsInfo.
 */
using System.Security.Permissions;

namespace CalroVia
{
    public delegate void CommunicationsInfoDelegate(CommunicationsInfo info);
}
