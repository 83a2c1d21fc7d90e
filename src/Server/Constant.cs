/*
 * Holds HEART_MAX, an instance field set to 10, so reading it requires a Constant instance.
 */
namespace  Server
{
	public sealed class Constant
	{
		public int HEART_MAX = 10;
	}
}
