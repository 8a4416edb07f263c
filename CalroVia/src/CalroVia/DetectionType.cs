/*
 * Three detection modes; Disabled is 0, so an unset field reads as Disabled.
 */
namespace CalroVia
{
	public enum DetectionType : byte
	{
		Disabled,
		Manual,
		Automatic,
	}
}
