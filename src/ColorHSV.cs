using UnityEngine;

/// <summary>
/// HSVカラー
/// </summary>
internal class ColorHSV {
	private	float	h;	// 色相.	0-360
	private	float	s;	// 彩度.	0-1
	private	float	v;	// 明度.	0-1
	private	float	a;	// アルファ.
	
	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public ColorHSV(float h, float s, float v){
		this.h = h;
		this.s = s;
		this.v = v;
		this.a = 1f;
	}

	/// <summary>
	/// コンストラクタ。
	/// </summary>
	public ColorHSV(float h, float s, float v, float a){
		this.h = h;
		this.s = s;
		this.v = v;
		this.a = a;
	}

	/// <summary>
	/// COLOR からHSV形式に変換するコンストラクタ。
	/// </summary>
	public ColorHSV(Color color){
		// Channels are expected in 0-1, so v and s come out in 0-1 as well.
		float min = Mathf.Min (Mathf.Min (color.r, color.g), color.b);	// 最小値.
		float max = Mathf.Max (Mathf.Max (color.r, color.g), color.b);	// 最大値.
		float d = max - min;									// 最大値と最小値の差.
		v = max;
		// A black colour has no saturation or hue; h is set to -1 to mark it as undefined.
		if( Mathf.Approximately(max,0f) == false ){
			s = d / max;
		}else{
			s = 0;
			h = -1;
			return;
		}
		// Greys (min equal to max) have no hue either, and returning here keeps d from being zero
		// in the divisions below.
		if( Mathf.Approximately(min,max) == true ){
			v = max;
			s = 0;
			h = -1;
			return;
		}
		// Exact float comparison works because max is one of the three channels themselves.
		if( color.r == max ){
			h = (color.g - color.b) / d;		// 色相（赤-黄）
		}else if( color.g == max ){
			h = 2 + (color.b - color.r) / d;	// 色相（黄-緑）
		}else{
			h = 4 + (color.r - color.g) / d;	// 色相（緑-青）
		}
		// Each branch gives a sector in sixths of the wheel, so this scales it to degrees; pure
		// blue (0,0,1) gives 4*60 = 240.
		h *= 60;
		// The red branch can be negative, for example magenta (1,0,1) gives -1*60 = -60, which
		// wraps to 300.
		if( h < 0 ){
			h += 360;
		}
	}

	/// <summary>
	/// COLOR形式に変換。
	/// </summary>
	public Color ToColor(){
		// Grey and black are handled before any use of h, so the -1 hue marker never reaches the
		// sector switch.
		if( s == 0 ){
			return new Color(v, v, v, this.a);
		}
		float hh = h / 60;
		// The sector index runs 0-5 for h in [0,360); h = 360 gives 6 and a negative h gives a
		// negative index, and both land in the default case.
		int sector = (int)Mathf.Floor(hh);
		// f is the position inside the sector, for example h = 90 gives hh = 1.5, sector = 1, f =
		// 0.5.
		float f = hh - sector;
		float p = v * (1 - s);
		float q = v * (1 - s * f);
		float t = v * (1 - s * (1 - f));
		Color color = new Color (0, 0, 0, this.a);
		switch (sector){
		case 0:color.r = v; color.g = t; color.b = p;break;
		case 1:color.r = q; color.g = v; color.b = p;break;
		case 2:color.r = p; color.g = v; color.b = t;break;
		case 3:color.r = p; color.g = q; color.b = v;break;
		case 4:color.r = t; color.g = p; color.b = v;break;
		default:color.r = v; color.g = p; color.b = q;break;
		}
		return color;
	}
	
	/// <summary>
	/// ランダムなHSVColorを取得。
	/// </summary>
	public static Color GetRandomColor(float s, float v){
		// The integer overload of Range excludes its upper bound, so the hue is a whole degree
		// from 0 to 359.
		ColorHSV c = new ColorHSV(UnityEngine.Random.Range(0, 360), s, v);
		return c.ToColor ();
	}

	/// <summary>
	/// ランダムなHSVColorを取得。
	/// </summary>
	public static Color GetRandomColor(int hMin, int hMax, float s, float v){
		// With integer bounds hMax is excluded, and equal bounds always return hMin.
		ColorHSV c = new ColorHSV(UnityEngine.Random.Range(hMin, hMax), s, v);
		return c.ToColor ();
	}
}
