/*
 * Holds horizontal and vertical view scale factors, both 1 by default; the copy constructor reads
 * another IViewScale once, at construction only.
 */
using BRASATRA.Core; using System; internal class ScaleSettings : IViewScale {
	public ScaleSettings() {
		ScaleX=1;
		ScaleY=1;
	}
	public ScaleSettings(IViewScale other) {
		ScaleX=other.ScaleX;
		ScaleY=other.ScaleY;
	}
	double scaleX;
	double scaleY;
	public double ScaleX {
		get {
			return scaleX;
		}
		set {
			scaleX=value;
		}
	}
	public double ScaleY {
		get {
			return scaleY;
		}
		set {
			scaleY=value;
		}
	}
}
