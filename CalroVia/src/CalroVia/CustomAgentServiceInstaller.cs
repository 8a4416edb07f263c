using System.ServiceProcess;

namespace CalroVia
{
}
