/*
 * Declares an empty DisplayData class with no members.
 */
namespace DataInterpolator.Model
{
	public class DisplayData
	{
	}
}
