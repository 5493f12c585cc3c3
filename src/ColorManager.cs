/*
 * Static HSV helpers that drift a colour one step at a time. The two random walkers share
 * timesChanged, so ResetValues restarts both. Each walker keeps its chosen direction for twelve
 * calls before choosing again, and it flips direction when a channel leaves its fixed range.
 * HSVToRGB turns the results into Unity colours.
 */
using UnityEngine;

public class ColorManager : MonoBehaviour 
{
	public struct HSVColor
	{
		public float H;
		public float S;
		public float V;
	}

	/// <summary>
	/// Holds 1,1,1 once any instance's Awake has run, and newHSVColor returns it for out-of-range
	/// input.
	/// </summary>
	public static HSVColor ErrorWhite;

	public static int timesChanged = 0;

	public static string valueSelected = string.Empty;

	private static int randomSign = 0;
	private static float sign = 1.0f;

	private static int HueSign = 1;
	private static int SaturationSign = 1;
	private static int ValueSign = 1;

	void Awake()
	{
		ErrorWhite.H = 1.0f;
		ErrorWhite.S = 1.0f;
		ErrorWhite.V = 1.0f;
	}

	public static void ResetValues()
	{
		timesChanged = 0;
		valueSelected = string.Empty;
	}

	public static HSVColor newHSVColor(float h, float s, float v)
	{
		if(h<0 || h >1 || s < 0 || s> 1 || v<0 || v>1)
		{
			Debug.LogError("NEW HSV COLOR VALUES MUST BE FLOATS BETWEEN 0 AND 1!!!");
			return ErrorWhite;
		}

		HSVColor newHsvColor = new HSVColor();

		newHsvColor.H = h;
		newHsvColor.S = s;
		newHsvColor.V = v;
		return newHsvColor;
	}

	public static Color HSVToRGB(float H, float S,float V)
	{
		if (S == 0f) 
		{
			return new Color(V,V,V);
		}
		else if (V == 0f) 
		{
			return Color.black;
		}
		else 
		{
			Color rgb = Color.black;
			// Scales hue into six sectors, where sel is the sector and f the position inside it.
			// For example, H=0.5, S=1, V=1 gives h=3, sel=3, f=0, p=0, q=1 and t=0, and case 4
			// yields cyan (0,1,1).
			float h = H*6f;
			int sel = Mathf.FloorToInt(h);

			float f = h - sel;
			float p = V * (1f - S);
			float q = V * (1f - S*f);
			float t = V * (1f - S * (1f - f));
		
			// Shifting sel by one lets case 7 take H exactly 1 (sel 6) and case 0 take a slightly
			// negative hue. Each is mapped like its neighbouring wrap-around sector.
			switch(sel+1)
			{
			case 0:
				rgb.r = V;
				rgb.g = p;
				rgb.b = q;
				break;
			case 1:
				rgb.r = V;
				rgb.g = t;
				rgb.b = p;
				break;
			case 2:
				rgb.r = q;
				rgb.g = V;
				rgb.b = p;
				break;
			case 3:
				rgb.r = p;
				rgb.g = V;
				rgb.b = t;
				break;
			case 4:
				rgb.r = p;
				rgb.g = q;
				rgb.b = V;
				break;
			case 5:
				rgb.r = t;
				rgb.g = p;
				rgb.b = V;
				break;
			case 6:
				rgb.r = V;
				rgb.g = p;
				rgb.b = q;
				break;
			case 7:
				rgb.r = V;
				rgb.g = t;
				rgb.b = p;
				break;
			}
			rgb.r = Mathf.Clamp(rgb.r,0f,1f);
			rgb.g = Mathf.Clamp(rgb.g,0f,1f);
			rgb.b = Mathf.Clamp(rgb.b,0f,1f);

			return rgb;
		}

	}

	public static HSVColor randomValueFromPreviousColor(float h, float s , float v, float amount)
	{		
		float newH = h;
		float newS = s;
		float newV = v;

		// Drawn on every call but used only when a new channel is chosen.
		int valueChanged = UnityEngine.Random.Range(0,3);

		float value;
		// A new channel and direction are picked on the first call after ResetValues and again
		// once timesChanged passes 10. So one channel moves for twelve calls in a row.
		if(ColorManager.valueSelected == string.Empty || ColorManager.timesChanged>10)
		{
			randomSign = UnityEngine.Random.Range(0,2);
			if(randomSign == 0)
			{
				sign = 1.0f;
			}
			else
			{
				sign = -1.0f;
			}
			ColorManager.timesChanged = 0;
			
			if(valueChanged == 0)
			{
				value = newH;
				ColorManager.valueSelected = "H";
			}
			else if(valueChanged==1)
			{
				value = newS;
				ColorManager.valueSelected="S";
			}
			else
			{
				value = newV;
				ColorManager.valueSelected ="V";
			}
		}
		else
		{
			if(ColorManager.valueSelected == "H")
			{
				value = newH;
			}
			else if(ColorManager.valueSelected == "S")
			{
				value = newS;
			}
			else
			{
				value = newV;
			}
			ColorManager.timesChanged++;
		}
		
		value += (amount * sign);
		
		// Each channel has its own range: hue 0 to 1, saturation 0.5 to 0.9, value 0.6 to 0.8.
		// Hitting an edge clamps the value and reverses the sign. For example, V 0.78 plus 0.05
		// becomes 0.8, and the next call steps down to 0.75.
		if(ColorManager.valueSelected == "H")
		{
			if(value>1)
			{
				value = 1;
				sign*=-1.0f;
			}
			else if(value<0)
			{
				value = 0;
				sign*=-1.0f;
			}
		}
		else if(ColorManager.valueSelected == "S")
		{
			if(value>0.9f)
			{
				value = 0.9f;
				sign*=-1.0f;
			}
			else if(value<0.5f)
			{
				value = 0.5f;
				sign*=-1.0f;
			}
		}
		else
		{
			if(value>0.8f)
			{
				value = 0.8f;
				sign*=-1.0f;
			}
			else if(value<0.6f)
			{
				value = 0.6f;
				sign*=-1.0f;
			}
		}
		

		
		if(ColorManager.valueSelected == "H")
		{
			newH = value;		
		}
		else if(ColorManager.valueSelected == "S")
		{
			newS = value;
		}
		else
		{
			newV = value;
		}
		
		HSVColor result = new HSVColor();
		result.H = newH;
		result.S = newS;
		result.V = newV;
		return result;
	}

	public static HSVColor randomColorFromPrevious(float h, float s , float v, float amount)
	{		
		float newH =0;
		float newS =0;
		float newV =0;
	
		// Every twelfth call re-rolls the directions, and saturation and value always get the same
		// new sign.
		if(ColorManager.timesChanged>10)
		{
			int selectedHue = UnityEngine.Random.Range(0,2);

			if(selectedHue == 0)
			{
				HueSign = 1;
			}
			else
			{
				HueSign = -1;
			}

			selectedHue = UnityEngine.Random.Range(0,2);

			if(selectedHue == 0)
			{
				SaturationSign = 1;
				ValueSign = 1;
			}
			else
			{
				SaturationSign = -1;
				ValueSign = -1;
			}



			ColorManager.timesChanged = 0;
		}
		else
		{
			ColorManager.timesChanged++;
		}

		newH = h + amount*0.3f*HueSign;
		newS =s + amount*0.5f*SaturationSign;
		newV =  v + amount*0.5f*ValueSign;

		// Leaving a range flips that channel's direction and recomputes it from the input, with
		// hue using a doubled step. For example, h 0.98 with amount 0.1 and sign +1 gives 1.01, so
		// the result becomes 0.98 - 0.06 = 0.92.
		if(newH<0 || newH>1)
		{
			HueSign*= -1;
			newH = h + amount* 0.3f*HueSign*2f;
		}

		if(newS<0.65f || newS>0.9f)
		{
			SaturationSign*=-1;
			newS = s + amount* 0.5f* SaturationSign;
		}

		if(newV<0.6f || newV>0.8f)
		{
			ValueSign*=-1;
			newV = v + amount* 0.5f*ValueSign;
		}

		HSVColor result = new HSVColor();
		result.H = newH;
		result.S = newS;
		result.V = newV;
		return result;
	}
}
