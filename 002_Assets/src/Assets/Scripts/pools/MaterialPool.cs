/*
 * Keeps one template material for each shader Type and hands out copies of it. It also provides
 * wrappers that each own a copied material and expose its shader properties. The static
 * constructor walks every Type value, finds its shader with GetShader and stores a Material for
 * it. BuildMaterial returns a copy of that template, so callers can change properties without
 * touching the shared one. Each wrapper sets its material in its constructor and frees it in
 * Destroy.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public static class MaterialPool
{
    public enum Type
    {
        Color,
        VertexColor,
        VertexColorAlpha,
        TextureXVrtColor,
        Palette,
        PaletteBlended,
        PaletteBlendedImage,
        Texture,
        PaletteSprite,
        ColorAlphaAdd,
        TextureToGrayscale,
        Add,
        Multiply,
        AddAlpha,
        TextureXTint,
        MobileParticleAlpha,
    }

    /// <summary>
    /// Most shaders are found under this prefix; the particle types use built-in shader names
    /// instead.
    /// </summary>
    static private string Path = "Custom/AGM/";
    static private Dictionary<Type, Material> matDic = new Dictionary<Type, Material>();
    
    static MaterialPool()
    {
        Array array = Enum.GetValues(typeof(Type));
        // Each enum value gets its template here. A value added to Type without a case in
        // GetShader is looked up with an empty name.
        for (int i = 0, iend = array.Length; i < iend; i++)
        {
            Type type = (Type)array.GetValue(i);
            Material material = new Material(GetShader(type));
            matDic.Add(type, material);
        }
    }

  
    static public Material BuildMaterial(Type matType)
    {
        // The returned copy belongs to the caller and must be destroyed by it, as
        // MatWrapper.Destroy does.
        return UnityEngine.Object.Instantiate(matDic[matType]);
    }

    static public Shader GetShader(Type matType)
    {
        string shader = string.Empty;

        switch (matType)
        {
        		case Type.Color: shader = Path+"Color"; break;
                case Type.VertexColor: shader = Path+"VertexColor"; break;
                case Type.VertexColorAlpha: shader = Path+"VertexColorAlpha"; break;
                case Type.TextureXVrtColor: shader = Path+"TextureXVrtColor"; break;
                case Type.Palette: shader = Path+"Palette"; break;
                case Type.PaletteBlended: shader = Path+"PaletteBlended"; break;
                case Type.PaletteBlendedImage: shader = Path+"PaletteBlendedImage"; break;
                case Type.Texture: shader = Path+"Texture"; break;
                case Type.PaletteSprite: shader = Path+"PaletteSprite"; break;
                case Type.ColorAlphaAdd: shader = Path+"ColorAlphaAdd"; break;
                case Type.TextureToGrayscale: shader = Path+"TextureToGrayscale"; break;
                case Type.Add: shader = "Mobile/Particles/Additive"; break;
                case Type.AddAlpha: shader = "Particles/Additive"; break;
                case Type.Multiply: shader = "Mobile/Particles/Multiply"; break;
                case Type.TextureXTint: shader = "Custom/AGM/TextureXTint"; break;
                case Type.MobileParticleAlpha: shader = "Mobile/Particles/Alpha Blended"; break;
        }

        return Shader.Find(shader);
    }

    /// <summary>
    /// Subclasses must call SetMaterial in their constructor, because every property reads and
    /// writes through material.
    /// </summary>
    public abstract class MatWrapper
    {
        public Material material { get; private set; }

        protected MatWrapper() { }

        protected void SetMaterial(Material material)
        {
            this.material = material;
        }

        public virtual void Destroy()
        {
            // Only the material is destroyed here; its textures are left for subclasses to handle.
            UnityEngine.Object.Destroy(material);
        }
    }

    public class MatWrapperTexture2Grayscale : MatWrapper
    {
        public MatWrapperTexture2Grayscale()
        {
            SetMaterial(MaterialPool.BuildMaterial(Type.TextureToGrayscale));
        }

        const string MAT_PROP = "_Interpolation";

        public float Interpolation
        {
            get { return material.GetFloat(MAT_PROP); }
            set { material.SetFloat(MAT_PROP, value); }
        }
    }

    public class MatWrapperPaletteSprite : MatWrapper
    {
        const string MAT_PROP = "_UVOffset";
        const string MAT_PROP_PALETTE_Y = "_PaletteY";
        const string MAT_PROP_PALETTE_TEXTURE = "_Palette";

        public MatWrapperPaletteSprite()
        {
            SetMaterial(MaterialPool.BuildMaterial(Type.PaletteSprite));
            // A fresh copy starts with a zero UV offset. The copying constructor below keeps the
            // source material's values instead.
            material.SetVector(MAT_PROP, new Vector4(0f, 0f, 0f, 0f));
        }

        public MatWrapperPaletteSprite(Material mat)
        {
            SetMaterial(UnityEngine.Object.Instantiate(mat));
        }

        public Vector2 UVOffset
        {
            // The getter drops z and w of the stored Vector4; the setter stores the Vector2 with z
            // and w set to zero.
            get { return material.GetVector(MAT_PROP); }
            set { material.SetVector(MAT_PROP, value); }
        }

        public float PALETTE_Y
        {
            get { return material.GetFloat(MAT_PROP_PALETTE_Y); }
            set { material.SetFloat(MAT_PROP_PALETTE_Y, value); }
        }

        public Texture PALETTE_TEXTURE
        {
            get { return material.GetTexture(MAT_PROP_PALETTE_TEXTURE); }
            set { material.SetTexture(MAT_PROP_PALETTE_TEXTURE, value); }
        }

        public Texture TEXTURE
        {
            get { return material.mainTexture; }
            set { material.mainTexture = value; }
        }

        public void CleanMaterial()
        {
            // The textures are destroyed immediately. Copies made by Duplicate reference these
            // same textures, so this removes them from every duplicate too.
            UnityEngine.Object.DestroyImmediate(material.mainTexture);
            UnityEngine.Object.DestroyImmediate(material.GetTexture(MAT_PROP_PALETTE_TEXTURE));
        }

        public MatWrapperPaletteSprite Duplicate()
        {
            // The new wrapper gets its own material copy with the current property values, but it
            // shares the same texture objects.
            return new MatWrapperPaletteSprite(material);
        }

        public override void Destroy()
        {
            // The textures are read from the material before it is destroyed, so they must be
            // freed first.
            CleanMaterial();
            base.Destroy();
        }
    }
}
