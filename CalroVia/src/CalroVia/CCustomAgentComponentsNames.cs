namespace CalroVia
{
}
