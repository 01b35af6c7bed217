// Stand-in for the Stans Assets Twitter plug-in's TWResult: the outcome of a Twitter request.
public class TWResult
{
	private readonly bool succeeded;

	public TWResult(bool succeeded)
	{
		this.succeeded = succeeded;
	}

	public bool IsSucceeded { get { return succeeded; } }
}
