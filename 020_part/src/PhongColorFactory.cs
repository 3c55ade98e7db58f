/*
 * Turns a single color into Phong material colors in several styles, each returned as a new
 * PhongColor. ToSpecular and ToShaded share ComputeDiffuseComponent, which inverts and dims the
 * input channels. ToShaded also looks up its specular alpha and grey level in two tables keyed by
 * the same ShadingOption values.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Drawing;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Phong color factory that creates instances
/// of
/// <see cref="PhongColor"/>.
/// </summary>
[Export]
public class PhongColorFactory
    : IPhongColorFactory
{
    /// <inheritdoc />
    public IPhongColor ToAmbient(Color color)
    {
        // Uses a black diffuse color and a black specular color with alpha 1, the same specular
        // that ToSpecular and ToDiffuse use.
        return new PhongColor(
            color,
            Color.Black,
            Color.FromArgb(1, 0, 0, 0));
    }

    /// <inheritdoc />
    public IPhongColor ToSpecular(Color color)
    {
        Color diffuse = Color.FromArgb(
            255,
            ComputeDiffuseComponent((int)color.R),
            ComputeDiffuseComponent((int)color.G),
            ComputeDiffuseComponent((int)color.B));

        return new PhongColor(
            color,
            diffuse,
            Color.FromArgb(1, 0, 0, 0));
    }

    /// <summary>
    /// Inverts a 0 to 255 channel and scales it by 0.9, truncating the result: 0 gives 229, 100
    /// gives 139 and 255 gives 0.
    /// </summary>
    private int ComputeDiffuseComponent(int value)
    {
        double component = value / 255d;

        return (int)((1d - component)
            * 0.9
            * 255d);
    }

    /// <inheritdoc />
    public IPhongColor ToDiffuse(Color color)
    {
        // Halves each channel with integer division, so 255 becomes 127 and 1 becomes 0; the input
        // alpha is replaced by 255.
        Color diffuse = Color.FromArgb(
            255,
            color.R / 2,
            color.G / 2,
            color.B / 2);

        return new PhongColor(
            diffuse,
            diffuse,
            Color.FromArgb(1, 0, 0, 0));
    }

    /// <summary>
    /// Both tables must list the same options; an option missing from either one makes ToShaded
    /// throw KeyNotFoundException.
    /// </summary>
    private readonly Dictionary<ShadingOption, int> specularAlphas
        = new Dictionary<ShadingOption, int>
        {
            { ShadingOption.Option0, 8 },
            { ShadingOption.Option1, 16 },
            { ShadingOption.Option2, 32 },
            { ShadingOption.Option3, 64 },
            { ShadingOption.Option4, 128 }
        };

    private readonly Dictionary<ShadingOption, int> specularDivisors
        = new Dictionary<ShadingOption, int>
        {
            { ShadingOption.Option0, 13 },
            { ShadingOption.Option1, 7 },
            { ShadingOption.Option2, 3 },
            { ShadingOption.Option3, 2 },
            { ShadingOption.Option4, 1 }
        };

    /// <inheritdoc />
    public IPhongColor ToShaded(
        Color color,
        ShadingOption option)
    {
        Color diffuse = Color.FromArgb(
            255,
            ComputeDiffuseComponent((int)color.R),
            ComputeDiffuseComponent((int)color.G),
            ComputeDiffuseComponent((int)color.B));

        int shininessDivisor = specularDivisors[option];
        int shininess = specularAlphas[option];

        // Integer division yields grey levels 19, 36, 85, 127 and 255 for Option0 to Option4,
        // paired with alphas 8, 16, 32, 64 and 128.
        int specularComponent = 255 / shininessDivisor;
        Color specular = Color.FromArgb(
            shininess,
            specularComponent,
            specularComponent,
            specularComponent);

        return new PhongColor(color, diffuse, specular);
    }

    /// <inheritdoc />
    public IPhongColor ComputePhong(
        Color ambient,
        Color diffuse,
        Color specular,
        int specularAlpha)
    {
        // specularAlpha replaces the specular color's own alpha and must lie in 0 to 255, or
        // Color.FromArgb throws.
        return new PhongColor(
            ambient,
            diffuse,
            Color.FromArgb(
                specularAlpha,
                specular.R,
                specular.G,
                specular.B));
    }
}
