/*
 * Empty abstract base in UtilCsharp; its protected constructor allows only subclasses.
 */
namespace UtilCsharp
{			
	//===========================================================
	public abstract class DrawableDictionary 
	//===========================================================
	{		
		protected DrawableDictionary()
		{
		}				
	}
}
