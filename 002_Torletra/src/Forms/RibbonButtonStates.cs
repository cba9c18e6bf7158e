/*
 * A uint bit set of ribbon button states and permissions. Each named member other than None is a
 * distinct single bit, from 0x1 (bit 0) to 0x1000000 (bit 24). Values therefore combine with | and
 * are tested with &; for example, RevokeEnabled | IsOwner is 0x801.
 */
using System;

namespace Torletra.Forms
{
  [Flags]
  public enum RibbonButtonStates : uint
  {
    /// <summary>
    /// Zero has no bits, so HasFlag(None) is true for every value; compare with == to test for an
    /// empty set.
    /// </summary>
    None = 0x0,
    RevokeEnabled = 0x1,
    RevokeImageShown= 0x2,
    ExpireEnabled = 0x4,
    ExpirePressed = 0x8,
    DisableForwardEnabled = 0x10,
    DisableForwardPressed = 0x20,
    PrintEnabled = 0x40,
    HasRevokePermission = 0x80,
    HasExpirePermission = 0x100,
    HasDisableForwardPermission = 0x200,
    HasCreatePoliciesPermission = 0x400,
    IsOwner= 0x800,
    NoAuthEnabled = 0x1000,
    NoAuthPressed = 0x2000,
    HasNoAuthPermission = 0x4000,
    HasNoAuthTogglePermission = 0x8000,
    WatermarkedPdfEnabled = 0x10000,
    WatermarkedPdfPressed= 0x20000,
    HasWaterMarkedPdfPermission = 0x40000,
    HasExpandedWatermarkPermission = 0x80000,
    ExpandedWatermarkEnabled = 0x100000,
    ExpandedWatermarkPressed = 0x200000,
    PersistentProtectionEnabled = 0x400000,
    PersistentProtectionPressed = 0x800000,
    HasPersistentProtectionPermission = 0x1000000
  }
}
