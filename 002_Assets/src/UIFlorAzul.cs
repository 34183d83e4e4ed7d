/*
 * Shows a localized icon for the player's blue flower count. Awake swaps in per-language textures,
 * Start hides the renderer and parks it at the bottom of the screen, and Update reveals it with
 * the texture for the current count. showInMenu moves it between that spot and a higher menu
 * position.
 */
using System;
using UnityEngine;

[Serializable]
public class UIFlorAzul : MonoBehaviour
{
    private Player player;
    public Texture2D[] flor_tex;
    private MeshRenderer meshRenderer;

    public virtual void Awake()
    {
        LocalInfo info = (LocalInfo)UnityEngine.Object.FindObjectOfType(typeof(LocalInfo));
        for (int index = 0; index < flor_tex.Length; ++index)
        {
            // The path joins the language folder, the texture's current name and a language
            // suffix; when nothing loads, the original texture is kept.
            Texture2D texture2D = (Texture2D)Resources.Load("Localization/" + info.idioma + "/" + flor_tex[index].name + "_" + info.idioma, typeof (Texture2D));
            if ((bool) texture2D)
                flor_tex[index] = (Texture2D) texture2D;
        }
    }

    public virtual void Start()
    {
        GameObject gameObject = GameObject.Find("Player");
        if ((bool) gameObject)
            player = (Player) gameObject.GetComponent(typeof (Player));
        meshRenderer = (MeshRenderer)GetComponent(typeof(MeshRenderer));
        meshRenderer.enabled = false;
        // With an orthographic size of 5 this gives y = -10 + 1.8 = -8.2; showInMenu's hidden
        // branch returns to the same height.
        transform.localPosition = new UnityEngine.Vector3(transform.localPosition.x, -Camera.mainCamera.orthographicSize * 2f + 1.8f, transform.localPosition.z);
    }

    public virtual void Update()
    {
        if (!(bool) player)
        {
            GameObject gameObject = GameObject.Find("Player");
            if ((bool) gameObject)
                player = (Player) gameObject.GetComponent(typeof (Player));
            if (!(bool) player)
                return;
        }
        // A count of 1 selects flor_tex[0]. With no flowers or a missing texture, the renderer
        // keeps its current state.
        if (player.GetFloresAzules() <= 0 || !(bool) flor_tex[player.GetFloresAzules() - 1])
            return;
        if (!meshRenderer.enabled)
            meshRenderer.enabled = true;
        renderer.material.mainTexture = flor_tex[player.GetFloresAzules() - 1];
    }

    public virtual void showInMenu(bool show)
    {
        Vector3 position = transform.localPosition;
        if (show)
        {
            position.y = -Camera.mainCamera.orthographicSize / 2f;
            position.z = -4f;
        }
        else
        {
            position.y = -Camera.mainCamera.orthographicSize * 2f + 1.8f;
            position.z = -1f;
        }
        transform.localPosition = position;
    }
}
