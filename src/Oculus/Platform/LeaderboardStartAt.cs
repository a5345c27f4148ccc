/*
 * Each scope carries the upper-case name from its summary in a Description attribute. Unknown,
 * listed last, is not one of the documented scopes. Declaration order gives Top the value 0, which
 * is the default of an unset field.
 */
using System.ComponentModel;

namespace Oculus.Platform
{
  ///<summary>
  ///describes the scope of the query
  ///`TOP`: retrieves rows at the top of the leaderboard
  ///`CENTERED_ON_VIEWER`: retrieves rows centering on the logged in user's rank. Return an empty page if user has no entry to the leaderboard.
  ///`CENTERED_ON_VIEWER_OR_TOP`: retrieves rows centering on the logged in user's rank, if the user have an entry in the leaderboard. Otherwise retrieve rows at the top of the leaderboard.
  ///</summary>
  public enum LeaderboardStartAt
  {
    [Description("TOP")]
    Top,
    [Description("CENTERED_ON_VIEWER")]
    CenteredOnViewer,
    [Description("CENTERED_ON_VIEWER_OR_TOP")]
    CenteredOnViewerOrTop,
    [Description("UNKNOWN")]
    Unknown,
  }
}
