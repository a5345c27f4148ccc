/*
 * Maps each importance level to its upper-case name through a Description attribute. Values follow
 * declaration order, from Required at 0 through Unknown at 4. An uninitialized field therefore
 * holds Required rather than Unknown.
 */
using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary>
  ///specify constraints by their importance.
  ///`REQUIRED`: should not be used. There is no guarantee that we will respect REQUIRED criteria. Use a queue based pool with appropriate settings if possible to guarantee that all of your matches will meet specified requirements.
  ///`HIGH`: will make the initial search restrictive to find a better match first.
  ///`MEDIUM`: will serve a a baseline importance in criteria matching.
  ///`LOW`: will make the intial seach more relaxed to find the worst match first.
  ///</summary>
  public enum MatchmakingCriterionImportance
  {
    [Description("REQUIRED")]
    Required,
    [Description("HIGH")]
    High,
    [Description("MEDIUM")]
    Medium,
    [Description("LOW")]
    Low,
    [Description("UNKNOWN")]
    Unknown,
  }
}
