/*
 * Serializable set of four integer insets with value equality over all four fields.
 */
using System;

[Serializable]
public class UniWebViewEdgeInsets {
	public int	top;
	public int	left;
	public int	bottom;
	public int	right;
	
	public UniWebViewEdgeInsets(int aTop, int aLeft, int aBottom, int aRight) 
	{
		top = aTop;
		left = aLeft;
		bottom = aBottom;
		right = aRight;
	}								  

	public override int GetHashCode()
	{
		// Equal insets give equal sums, but different insets can share a hash: (1,0,0,0) and
		// (0,1,0,0) both give 1.
		return (top + left + bottom + right).GetHashCode();
	}

	public override bool Equals(object obj)
	{	
		if(obj == null || GetType() != obj.GetType())
		{
			return false;
		}
		UniWebViewEdgeInsets inset = (UniWebViewEdgeInsets)obj;
		return ((top == inset.top) && (left == inset.left) && (bottom == inset.bottom) && (right == inset.right));
	}

	public static bool operator ==(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		// Static object.Equals handles nulls: two nulls are equal, a single null is not, and
		// otherwise the override above decides.
		return Equals(inset1, inset2);
	}
	
	public static bool operator !=(UniWebViewEdgeInsets inset1, UniWebViewEdgeInsets inset2)
	{
		return !Equals(inset1, inset2);
	}
}
