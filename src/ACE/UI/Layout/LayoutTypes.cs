/*
 * Relations and bit-flag attributes for layout constraints and change tracking.
 */
using System;

namespace ACE.UI.Layout
{
	public enum AttributeRelation
	{
		Equal = 0,
		EqualOrLess = 1,
		EqualOrGreater = 2,
	}

	/// <summary>
	/// Each member is a separate bit, so changes combine with |; All has every non-sign bit set, so
	/// (All &amp; x) == x for any listed flag.
	/// </summary>
	[Flags]
	public enum ChangeType
	{
		None = 0,
		Position = 1,
		Left = 2,
		Right = 4,
		Top = 8,
		Bottom = 16,
		Width = 32,
		Height = 64,
		Size = 128,
		All = int.MaxValue,
	}

	[Flags]
	public enum ConstraintAttribute
	{
		None = 0,
		Left = 1,
		Right = 2,
		Top = 4,
		Bottom = 8,
		Width = 16,
		Height = 32,
		CenterX = 64,
		CenterY = 128,
	}
}
