/*
 * Value types for platform key-value pairs; each Description attribute holds the matching
 * upper-case name.
 */
using System.ComponentModel;
using System;

namespace Oculus.Platform
{
  ///<summary>the value type
  ///</summary>
  public enum KeyValuePairType
  {
    [Description("STRING")]
    String,
    [Description("INTEGER")]
    Int,
    [Description("DOUBLE")]
    Double,
    [Description("UNKNOWN")]
    Unknown,
  }
}
