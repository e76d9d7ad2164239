/*
 * Holds a capture camera, a preview material and a reveal-on-save flag, and has no logic of its
 * own.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MC_CreateMatCap : MonoBehaviour {

    public Camera screenshotCamera;
    public Material previewMaterial;
   
    [Tooltip("View the saved PNG in the file browser on save")]
    public bool revealOnSave = true;
}
