/*
 * Declares a single enum member, Display, whose underlying value is 39001.
 */
namespace Garvefen.FM.ServerLibrary
{
	public enum MultiDemensionInterface
	{
		Display = 39001,
	}
}
