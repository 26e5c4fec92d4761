using UnityEngine;

namespace DigitalOpus.MB.Core
{
    public enum MB_OutputOptions { bakeIntoPrefab, bakeMeshsInPlace, bakeTextureAtlasesOnly, bakeIntoSceneObject }
    /// <summary>
    /// Shares names with MB_OutputOptions but not numbers: a numeric cast turns bakeIntoPrefab, 2
    /// here, into bakeTextureAtlasesOnly there.
    /// </summary>
    public enum MB2_OutputOptions { bakeIntoSceneObject, bakeMeshAssetsInPlace, bakeIntoPrefab };
    public enum MB_RenderType { meshRenderer, skinnedMeshRenderer }

    /// <summary>
    /// preserve_current_lightmapping is 0, so it is the value of an unset field.
    /// </summary>
    public enum MB2_LightmapOptions
    {
        /// keep the lightmap index and lightmap tiling and offset
        /// that the renderers you are combining are currently using and apply this to the combined mesh. 
        /// See documentatation for restrictions/advice on using this option.
        preserve_current_lightmapping,
        /// Ignore the existing lightmapping. The combined renderer or generated meshes will use the primary uv channel
        /// lightmapIndex = -1 and lightmapTilingOffset = [1,1,0,0]
        ignore_UV2,
        /// copy the UV2 unchanged from the original mesh. Useful when using pre-generated lightmap UV. Not the same as preserve_current_lightmapping. This option assumes that all objects are sharing one lightmap, distinguished by UV2 coordinates. The resulting combined lightmap will be named "Combined Mesh-lightmap0". You will have to manually assign this combined lightmap to the combined mesh in the scene.  
        copy_UV2_unchanged, 
        /// <summary>
        /// Generates perfect UV2s for each of the MeshBakerRenderType
        /// </summary>
        generate_new_UV2_layout, 

    }

    /// <summary>
    /// Numbers rise with detail, from none at 0 to trace at 5, and are set explicitly so reordering
    /// keeps them.
    /// </summary>
    public enum MB2_LogLevel
    {
        none = 0,
        error = 1,
        warn = 2,
        info = 3,
        debug = 4,
        trace = 5
    }

    /// <summary>
    /// MeshBaker can obtain objects to combine from a prefab, from the scene, or from either.
    /// </summary>
    public enum MB_ObjsToCombineTypes { prefabOnly, sceneObjOnly, dontCare }

    public delegate void ProgressUpdateDelegate(string msg, float progress);

    public enum MB2_ValidationLevel { none, quick, robust }

    public enum MB2_PackingAlgorithmEnum
    {
        UnitysPackTextures, MeshBakerTexturePacker
    }
}
