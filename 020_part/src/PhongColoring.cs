/*
 * Declares shading options and a factory that builds IPhong colors, either from ambient, diffuse
 * and specular colors with a specularity, or from one color.
 */
using System.Drawing;
using BRASATRA.Drawing.GUI.Interfaces;

public enum ShadingOption
{
	Option0,
	Option1,
	Option2,
	Option3,
	Option4
}

public interface IPhongColorFactory
{
	IPhongColor ComputePhong(Color a, Color d, Color s, int specularity);
	IPhongColor ToAmbient(Color value);
	IPhongColor ToShaded(Color value, ShadingOption source);
	IPhongColor ToDiffuse(Color value);
	IPhongColor ToSpecular(Color value);
}
