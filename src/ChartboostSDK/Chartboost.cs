using UnityEngine;

namespace ChartboostSDK
{	
	/**
	 * Represents an error while processing a click.
	 */
	public enum CBClickError
	{
		/// <summary>
		/// Members take values 0 to 3 in declaration order.
		/// </summary>
		UriInvalid,            
		UriUnrecognized,       
		AgeGateFailure,        
		Internal              
	}
	
	/**
	 * The type of level event. This may be used to present different ads for different
	 * types of level events.
	 */
	public enum CBLevelType {
	    /// <summary>
	    /// Numbering starts at 1, so later members are 2 to 5. Inserting or reordering shifts these
	    /// values.
	    /// </summary>
	    HIGHEST_LEVEL_REACHED = 1, // Used when a new highest level is reached.
	    CURRENT_AREA,        // Used when a new level is reached within the area or level the player is currently in (not a new area or level).
	    CHARACTER_LEVEL,     // Used when the level type is some measure of level difference in, for example, an RPG.
	    OTHER_SEQUENTIAL,    // Used for any other reason when a level changes within a sequential flow (i.e. like a tutorial level).
	    OTHER_NONSEQUENTIAL  // Used for any other reason when a level changes within a nonsequential flow (i.e. may skip some levels).
	}

	/**
	 * Dictates how your app responds to the native status bar appearing
	 * when a video ad has finished.
	 */
	public enum CBStatusBarBehavior
	{
		/// <summary>
		/// Members take values 0 to 2 in this order.
		/// </summary>
		Ignore,			// The default for iOS 5 and under.
		RespectButtons,	// Respects native Soft Buttons. This is the default for iOS 6+.
		Respect   		// Respects any native status bar appearance. Experimental. Use at your own risk.
	}	
}
