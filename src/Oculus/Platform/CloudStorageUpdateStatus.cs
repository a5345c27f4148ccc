using System.ComponentModel;
using Oculus.Platform.Models;

namespace Oculus.Platform
{
  ///<summary>
  ///Indicates the status of a cloud storage conflict when the UpSync fails or a DownSync is
  ///triggered. If the resolution is a merge, the name will reflect that. If the app
  ///encounters an unexpected situation, use this information to reason about how the
  ///data may be inconsistent.
  ///</summary>
  public enum CloudStorageUpdateStatus
  {
    ///<summary>
    ///The update status was not set or is unknown.
    ///</summary>
    [Description("UNKNOWN")]
    Unknown,
    ///<summary>
    ///A new version of the save file was stored and is current.
    ///</summary>
    [Description("OK")]
    Ok,
    ///<summary>
    ///The current data was better than the data your app tried to upload.
    ///You'll find the current data in the response.
    ///</summary>
    [Description("BETTER_VERSION_STORED")]
    BetterVersionStored,
    ///<summary>
    ///The data could not be merged at this time. You'll find the current data in
    ///the response. Your data was not persisted.
    ///</summary>
    [Description("MANUAL_MERGE_REQUIRED")]
    ManualMergeRequired,
  }
}
