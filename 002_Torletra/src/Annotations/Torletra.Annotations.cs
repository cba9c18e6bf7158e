/*
 * Four enums; the three marked Flags define combined members as unions of their single bits.
 */
using System;

namespace Torletra.Annotations
{
  public enum AssertionConditionType
  {
    IS_TRUE = 0,
    IS_FALSE = 1,
    IS_NULL = 2,
    IS_NOT_NULL = 3
  }


  [Flags]
  public enum CollectionAccessType
  {
    None = 0,
    Read = 1,
    ModifyExistingContent = 2,
    /// <summary>
    /// Equals 6, so any UpdatedContent value also tests true for ModifyExistingContent.
    /// </summary>
    UpdatedContent = ModifyExistingContent | 4
  }


  [Flags]
  public enum ImplicitUseKindFlags
  {
    /// <summary>
    /// Equals 7 (1 | 2 | 4); C# lets it name members declared after it.
    /// </summary>
    Default = Access | Assign | InstantiatedWithFixedConstructorSignature,
    Access = 1,
    Assign = 2,
    InstantiatedWithFixedConstructorSignature = 4,
    InstantiatedNoFixedConstructorSignature = 8
  }
  
  [Flags]
  public enum ImplicitUseTargetFlags
  {
    Default = Itself,
    Itself = 1,
    Members = 2,
    WithMembers = Itself | Members
  }
  
}
