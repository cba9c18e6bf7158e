/*
 * Names Outlook releases by numeric code, with zero meaning unknown.
 */
namespace AddinExpress.OL;

internal enum AdxOutlookVersion
{
	VUnknown = 0,
	V2000 = 9,
	V2002 = 0xA,
	V2003 = 0xB,
	V2007 = 0xC,
	/// <summary>
	/// No member has 0xD, so casting that value gives an unnamed enum.
	/// </summary>
	V2010 = 0xE,
	V2013 = 0xF,
	V2016 = 0x10
}
