/*
 * Holds fixed ambient, diffuse and specular colors that are set once in the constructor and
 * exposed read-only.
 */
using System.Drawing;
using BRASATRA.Drawing.GUI.Interfaces;

/// <summary>
/// Phong color that encapsulates three colors for the three phong material
/// components.
/// </summary>
public class PhongColor
    : IPhongColor
{
    /// <summary>
    /// Readonly fields with no setters, so an instance never changes after construction and the
    /// same object can be handed to many vertices.
    /// </summary>
    private readonly Color ambientColor;
    private readonly Color diffuseColor;
    private readonly Color specularColor;

    public PhongColor(
        Color ambient,
        Color diffuse,
        Color specular)
    {
        ambientColor = ambient;
        diffuseColor = diffuse;
        specularColor = specular;
    }

    public Color Ambient
    {
        get
        {
            return ambientColor;
        }
    }

    public Color Diffuse
    {
        get
        {
            return diffuseColor;
        }
    }

    public Color Specular
    {
        get
        {
            return specularColor;
        }
    }
}
