using SoltaBex;

namespace CalroVia
{
}
