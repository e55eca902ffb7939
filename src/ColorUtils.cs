/*
 * Converts between RGB colors and an HSV struct whose hue is a fraction of a full turn, with
 * implicit casts both ways going through ColorUtilities.
 */
using UnityEngine;

public struct HSV
{
	public float Hue, Saturation, value;
	
	public HSV(float H, float S, float V)
	{
		Hue = H;
		Saturation = S;
		value = V;
	}
	
	public override string ToString ()
	{
		return string.Format ("({0}, {1}, {2})", Hue, Saturation, value);
	}
	
	public static implicit operator Color(HSV hsv)
	{
		return ColorUtilities.HSVtoRGB(hsv);
	}
	public static implicit operator HSV(Color rgb)
	{
		return ColorUtilities.ColortoHSV(rgb);
	}
}

public class ColorUtilities : MonoBehaviour
{
	public static Color HSVtoRGB(HSV HSV)
	{
		float h, s, v;
		float r = 0, g = 0, b = 0;
		
		// Hue is a fraction of a turn, so 1.25 becomes 90 degrees and -0.25 becomes 270 after the
		// correction below.
		h = (HSV.Hue * 360) % 360;
		if ( h < 0f ) h = h + 360.0f;
		s = HSV.Saturation;
		v = HSV.value;
	
		if( s == 0 )
		{
			r = v;
			g = v;
			b = v;
		}
		else
		{
			float f, p, q, t;
			int i;
			// Gives the 60-degree sector and the position inside it: h=90 gives R=1.5, i=1 and
			// f=0.5, so case 1 sets r=q.
			float R = (h / 60.0f);
			i = (int)Mathf.Floor(R);
			f = R - i;
  
			p = v*( 1 - s );
  			q = v*( 1 - s * f );
			t = v*( 1 - s * (1 - f ) );
  
			switch( i ) 
			{
				case 0: r = v; g = t; b = p; break;
				case 1: r = q; g = v; b = p; break;
				case 2: r = p; g = v; b = t; break;
				case 3: r = p; g = q; b = v; break;
				case 4: r = t; g = p; b = v; break;
				case 5: r = v; g = p; b = q; break;
			}
		}

		return new Color(r,g,b);
	}

	public static HSV ColortoHSV(Color RGB)
	{
		float min, v, max, delta;
		float h, s;
		float r, g, b;
		
		r = RGB.r;
		g = RGB.g;
		b = RGB.b;
		
		min = Mathf.Min ( Mathf.Min ( r, g ), b );
		max = Mathf.Max ( Mathf.Max ( r, g ), b );
		v = max;
		
		delta = max - min;
		
		// Grey and black have no defined hue, so hue and saturation are set to zero.
		if( max == 0 || delta == 0 )
		{
			s = 0;
			h = 0;
		}
		else
		{
			s = delta / max;
			if( r == max )
				h = ( g - b ) / delta;
			else if( g == max )
				h = 2 + ( b - r ) / delta;
			else
				h = 4 + ( r - g ) / delta;
		}
		
		h *= 60f;
		if( h < 0 )
			h += 360f;
		
		// Hue goes back to a fraction of a turn to match HSVtoRGB; pure green gives h=2*60=120,
		// stored as 1/3.
		return new HSV(h/360f, s, v);
	}
}
