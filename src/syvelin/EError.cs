/*
 * The result codes carried by syvelinException.
 */
namespace syvelin
{
	public enum EError
	{
		NoError,
		Failed
	}
}
