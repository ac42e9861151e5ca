namespace DYMO.Application.AllPlatforms
{
	/// <summary>
	/// Stateless; gives platform projects a type to touch in this assembly.
	/// </summary>
	public class Initializer
	{
		/// <summary>
		/// Needed to reference the assembly for other platforms
		/// </summary>
		public void DoNothing()
		{ 
		}
	}
}
