/*
 * Drives a particle system from the rear-wheel ground contact of an ILocomotion on the same
 * object. Awake caches the locomotion and subscribes OnTrackLoad to track loading. OnTrackLoad
 * then reads the terrain material's two splat textures and eight layer colors. Each frame, Update
 * sets emission from the rear emission value and start color from GetColor at the rear contact UV.
 * It also sets yaw and start speed from how far the motion points along the object's right axis.
 * Until a track has loaded, the splat textures are null and GetColor returns magenta.
 */
using UnityEngine;

public class BikeParticle : MonoBehaviour
{
    [SerializeField]
    private float m_amount = 10.0f;
    [SerializeField]
    private ParticleSystem m_particleSystem; 
    [SerializeField]
    private float m_colorVarianceH = 0.1f;
    [SerializeField]
    private float m_colorVarianceS = 0.1f;
    [SerializeField]
    private float m_colorVarianceV = 0.1f;

    /// <summary>
    /// Layer colors set by OnTrackLoad: entries 0 to 3 are weighted by the r, g, b, a channels of
    /// m_splat0, and entries 4 to 7 by those of m_splat1.
    /// </summary>
    private Color[] m_colors = new Color[8];

    private ILocomotion m_locomotion;
    private Transform m_particleTransform;
    private Vector2 m_drift;

    private Texture2D m_splat0;
    private Texture2D m_splat1;

    void Awake()
    {
        m_locomotion = GetComponent<ILocomotion>();
        Game.Instance.gameTracks.RegisterTrackLoadNotification(OnTrackLoad);
        m_particleTransform = m_particleSystem.transform;
    }

    void Update()
    {
        m_particleSystem.emissionRate = m_locomotion.RearParticleEmission() * m_amount;
        m_particleSystem.startColor = GetColor(m_locomotion.RearHitGroundUV());
        // Stays 0 at speeds of 0.1 or less, so a nearly stopped bike gets no yaw and no sideways
        // speed boost, and no near-zero vector is normalized.
        float direction = 0.0f;
        if (m_locomotion.CurrentSpeed() > 0.1f)
        {
            direction = Vector2D.Dot(m_locomotion.CurrentSpeed2D().normalized, new Vector2D(this.transform.right));
        }

        // Yaw scales with direction: 0 gives 0 degrees, 1 gives -80 and -1 gives 80.
        m_particleTransform.localRotation = Quaternion.Euler(0.0f, -80.0f * direction, 0.0f);
        // Speed 6 gives 6 * 0.333 = 1.998, inside the 1 to 3 clamp; with direction 0.5 that
        // becomes 1.998 * 1.5, about 3.0, so sideways motion can double the clamped value.
        m_particleSystem.startSpeed = Mathf.Clamp(m_locomotion.CurrentSpeed() * 0.333f,1.0f,3.0f) * (1.0f + Mathf.Abs(direction));
    }

    void OnTrackLoad()
    {
        Material material = Game.Instance.gameTracks.currentTrack.terrain.GetComponent<Renderer>().sharedMaterial;

        m_splat0 = (Texture2D)material.GetTexture("_SplatTex0");
        m_splat1 = (Texture2D)material.GetTexture("_SplatTex1");
        Texture2D noise = (Texture2D)material.GetTexture("_NoiseTex");

        // The last mip level is the smallest, so its first pixel serves as the noise texture's
        // overall tint, which scales every layer color.
        Color noiseColor = noise.GetPixels(noise.mipmapCount - 1)[0];

        m_colors[0] = MultiplyColors(material.GetColor("_Color0"), noiseColor);
        m_colors[1] = MultiplyColors(material.GetColor("_Color1"), noiseColor);
        m_colors[2] = MultiplyColors(material.GetColor("_Color2"), noiseColor);
        m_colors[3] = MultiplyColors(material.GetColor("_Color3"), noiseColor);
        m_colors[4] = MultiplyColors(material.GetColor("_Color4"), noiseColor);
        m_colors[5] = MultiplyColors(material.GetColor("_Color5"), noiseColor);
        m_colors[6] = MultiplyColors(material.GetColor("_Color6"), noiseColor);
        m_colors[7] = MultiplyColors(material.GetColor("_Color7"), noiseColor);
    }

    /// <summary>
    /// Piecewise Multiply Values in a and b mathmatically
    /// </summary>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    Color MultiplyColors(Color a, Color b)
    {
        a.r *= b.r;
        a.g *= b.g;
        a.b *= b.b;
        a.a *= b.a;

        return a;
    }

    Color GetColor(Vector2 uv)
    {
        // Returned unchanged when no splat texture is loaded.
        Color resultColor = Color.magenta;

        if (m_splat0 != null)
        {
            if (m_splat1 != null)
            {
                // UV is scaled by the texture size and rounded, so uv.x 0.5 on a 512-wide texture
                // reads column 256.
                Color colorWeight1 = m_splat0.GetPixel(Mathf.RoundToInt(uv.x * m_splat0.width), Mathf.RoundToInt(uv.y * m_splat0.height));
                Color colorWeight2 = m_splat1.GetPixel(Mathf.RoundToInt(uv.x * m_splat1.width), Mathf.RoundToInt(uv.y * m_splat1.height));

                // Each output channel is the sum of every layer color's channel times that layer's
                // weight, so weights adding up to 1 give a plain blend; alpha is fixed at 1.
                resultColor = new Color(
                    (m_colors[0].r * colorWeight1.r) +
                        (m_colors[1].r * colorWeight1.g) +
                        (m_colors[2].r * colorWeight1.b) +
                        (m_colors[3].r * colorWeight1.a) +
                        (m_colors[4].r * colorWeight2.r) +
                        (m_colors[5].r * colorWeight2.g) +
                        (m_colors[6].r * colorWeight2.b) +
                        (m_colors[7].r * colorWeight2.a),

                    (m_colors[0].g * colorWeight1.r) +
                        (m_colors[1].g * colorWeight1.g) +
                        (m_colors[2].g * colorWeight1.b) +
                        (m_colors[3].g * colorWeight1.a) +
                        (m_colors[4].g * colorWeight2.r) +
                        (m_colors[5].g * colorWeight2.g) +
                        (m_colors[6].g * colorWeight2.b) +
                        (m_colors[7].g * colorWeight2.a),

                    (m_colors[0].b * colorWeight1.r) +
                        (m_colors[1].b * colorWeight1.g) +
                        (m_colors[2].b * colorWeight1.b) +
                        (m_colors[3].b * colorWeight1.a) +
                        (m_colors[4].b * colorWeight2.r) +
                        (m_colors[5].b * colorWeight2.g) +
                        (m_colors[6].b * colorWeight2.b) +
                        (m_colors[7].b * colorWeight2.a),

                    1.0f);
            }
            else
            {
                // With only one splat texture, only the first four layer colors take part.
                Color colorWeight = m_splat0.GetPixel(Mathf.RoundToInt(uv.x * m_splat0.width), Mathf.RoundToInt(uv.y * m_splat0.height));

                resultColor = new Color(
                    (m_colors[0].r * colorWeight.r) +
                        (m_colors[1].r * colorWeight.g) +
                        (m_colors[2].r * colorWeight.b) +
                        (m_colors[3].r * colorWeight.a),

                    (m_colors[0].g * colorWeight.r) +
                        (m_colors[1].g * colorWeight.g) +
                        (m_colors[2].g * colorWeight.b) +
                        (m_colors[3].g * colorWeight.a),

                    (m_colors[0].b * colorWeight.r) +
                        (m_colors[1].b * colorWeight.g) +
                        (m_colors[2].b * colorWeight.b) +
                        (m_colors[3].b * colorWeight.a),

                    1.0f);
            }

            float colorH;
            float colorS;
            float colorV;

            // Random jitter in HSV space makes each frame's start color vary in hue, saturation
            // and brightness by up to the configured variance either way.
            Color.RGBToHSV(resultColor, out colorH, out colorS, out colorV);
            colorH += Random.Range(-m_colorVarianceH, m_colorVarianceH);
            colorS += Random.Range(-m_colorVarianceS, m_colorVarianceS);
            colorV += Random.Range(-m_colorVarianceV, m_colorVarianceV);
            resultColor = Color.HSVToRGB(colorH, colorS, colorV);
        }

        return resultColor;
    }

}
