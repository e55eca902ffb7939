using UnityEngine;

namespace DORVALIN
{
public static class Tools
{
	/// <summary>
	/// Linear remap without clamping: 5 in 0..10 mapped to 100..200 gives 150. Equal minIn and
	/// maxIn divide by zero.
	/// </summary>
	public static float Map(float value, float minIn, float maxIn, float minOut, float maxOut)
	{
		return (value-minIn)/(maxIn-minIn)*(maxOut-minOut) + minOut;
	}

	static public Color RandomColor()
	{
		return new Color(Random.value, Random.value, Random.value);
	}

	/// <summary>
	/// Tells if floats are equal.
	/// Compares two floating point values if they are similar.
	/// </summary>
	public static bool AlmostEqual(float A, float B, float maxRelativeError = 0.0001f, float maxAbsoluteError = 0.00001f)
	{
		// Handle comparisons of floating point values that may not be exactly the same
		if (Mathf.Abs(A - B) < maxAbsoluteError)
		{
			return true;
		}

		// The absolute check covers values near zero, where relative error is unstable. Relative
		// error is taken against the larger magnitude: 100 and 100.005 differ by about 0.00005,
		// within the default.
		float relativeError;
		if (Mathf.Abs(B) > Mathf.Abs(A))
			relativeError = Mathf.Abs((A - B) / B);
		else 
			relativeError = Mathf.Abs((A - B) / A);
		if (relativeError <= maxRelativeError)
		{
			return true;
		}

		return false;
	}
	
	/// <summary>
	/// Gets the int binary string.
	/// </summary>
	/// <returns>Binary representation of an integer as string.</returns>
	/// <param name="n">N.</param>
	public static string GetIntBinaryString(int n)
	{
		// Bit 0 lands at index 31. Leading zeros are trimmed: 5 gives "101", negatives keep all 32
		// digits, and 0 trims to no digits at all.
		char[] b = new char[32];
		int pos = 31;
		
		for (int i = 0; i < 32; i++)
		{
			
			if ((n & (1<<i)) != 0)
			{
				b[pos] = '1';
				
			}
			else
			{
				b[pos] = '0';
			}
			pos--;
		}
		return new string(b).TrimStart(new char[]{'0'});
	}

	/// <summary>
	/// Determines if a layer is included in a LayerMask.
	/// </summary>
	/// <returns><c>true</c> if the layer is included; otherwise, <c>false</c>.</returns>
	/// <param name="layer">The layer to test for.</param>
	/// <param name="mask">The layerMask to evaluate.</param>
	public static bool MatchLayerMask(int layer, LayerMask mask)
	{
		int layerMask = 1<<layer;
		if(layerMask == 0) return false;
		else return ((layerMask & mask.value) == layerMask);
	}
}

public class Tuple<T1>
{
    public Tuple (T1 item1)
    {
        Item1 = item1;
    }
    public T1 Item1 {get;set;}
}
}
