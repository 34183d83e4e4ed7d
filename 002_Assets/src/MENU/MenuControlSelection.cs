/*
 * Runs a control settings menu where the player picks a control type, toggles auto power-up and
 * drags a tilt-sensitivity slider, and each choice is written into info.usuario. Awake pins the
 * menu in front of the main camera, stretches its background over the view and finds the child
 * buttons, but only when the object has no Button component. Update finds LocalInfo lazily and
 * compares this frame's pressed button with last frame's (old_press), so most actions fire on
 * release. It then redraws the panel from the stored settings. The slider is the exception: it
 * acts while held, following the pointer until release. The accept button destroys the menu.
 */
using System;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class MenuControlSelection : MonoBehaviour
{
 	/// <summary>
 	/// Half the slider track's width in local units; the bullet travels from -1.7 to 1.7, which
 	/// maps to sensitivity 0 to 1.
 	/// </summary>
 	float sensibility_bullet_range = 1.7f;
    GameObject sensibility_bullet;
    GameObject autopowerup_but;
    GameObject control_thumb_img;
    GameObject control_normal_bt;
    GameObject control_auto_bt;
	GameObject control_arcade_bt;
    
    /// <summary>
    /// Name of the button pressed in the previous frame, or "" when none was pressed; an action
    /// fires when this names a button and the current press is null.
    /// </summary>
    string old_press = "";
    
    LocalInfo info;
    
    /// <summary>
    /// Starts an additive asynchronous scene load and returns at once without waiting for it to
    /// finish.
    /// </summary>
    public static void InstantiateControlMenu()
    {
        Application.LoadLevelAdditiveAsync("mainmenu_controlmenu");
    }
    
    public virtual void Awake()
    {
        if (GetComponent(typeof(Button)) == null)
        {
            //Set menu position
            transform.parent = Camera.main.transform;
            // Places the menu at z 2 when the camera has no Camara component, otherwise at -1.
            transform.localPosition = new Vector3 (0,0,(Camera.mainCamera.GetComponent(typeof(Camara)) == null) ? 2 : -1);

            float m_limit_w = 0;
            // Checked in order, so a later camera component's limit_w overrides an earlier one's
            // if both are present.
            if (Camera.mainCamera.GetComponent(typeof(Camara)) != null) m_limit_w = ((Camara)Camera.mainCamera.GetComponent(typeof(Camara))).limit_w;
            if (Camera.mainCamera.GetComponent(typeof(CamaraMenu)) != null) m_limit_w = ((CamaraMenu)Camera.mainCamera.GetComponent(typeof(CamaraMenu))).limit_w;
            if (Camera.mainCamera.GetComponent(typeof(CamaraPlayer)) != null) m_limit_w = ((CamaraPlayer)Camera.mainCamera.GetComponent(typeof(CamaraPlayer))).limit_w;
            // Doubling the half-width and the orthographic half-height makes the background cover
            // the whole view.
            transform.FindChild("menu_bg").localScale = new Vector3 (m_limit_w*2,Camera.main.orthographicSize*2,1);

            //Set buttons
            sensibility_bullet = transform.FindChild("control_sensibility/control_sensibility_bullet").gameObject;
            autopowerup_but = transform.FindChild("control_autopowerup/control_autopowerup_button").gameObject;
            control_thumb_img = transform.FindChild("control_type/control_type_thumb").gameObject;
            control_normal_bt = transform.FindChild("control_type/control_type_normal_bt").gameObject;
            control_auto_bt = transform.FindChild("control_type/control_type_auto_bt").gameObject;
            control_arcade_bt = transform.FindChild("control_type/control_type_arcade_bt").gameObject;
            
			((Button)control_normal_bt.GetComponent(typeof(Button))).SetButtonCooldown(0.2f);
			((Button)control_auto_bt.GetComponent(typeof(Button))).SetButtonCooldown(0.2f);
			((Button)control_arcade_bt.GetComponent(typeof(Button))).SetButtonCooldown(0.2f);
			((Button)autopowerup_but.GetComponent(typeof(Button))).SetButtonCooldown(0.1f);
			((Button)sensibility_bullet.GetComponent(typeof(Button))).SetButtonCooldown(0.1f);
            
            //Adjust notification box
            ((NotificationBoxComposer)transform.FindChild("control_box").GetComponent(typeof(NotificationBoxComposer))).SetBoxSize(9,12);
            
            // info is only assigned in Update, so at this point the call changes nothing.
            UpdateControlPanelUI();
        }
    }
    
    /// <summary>
    /// True from the frame the slider bullet is first pressed until the frame nothing is pressed.
    /// </summary>
    bool bAdjustingSensibility = false;
    
    public virtual void Update()
    {
        if (info == null) info = (LocalInfo) FindObjectOfType(typeof(LocalInfo));
        if (info != null)
        {
        	//Controlador de pulsado de botones
            GameObject press = info.GetPressedButton();
            // Requiring an empty old_press starts dragging only on the first pressed frame, not
            // when the press slides onto the bullet from another button.
            if (old_press == "" && press != null && press.name == "control_sensibility_bullet")
            {
                info.ReproducirSonido(6);
                bAdjustingSensibility = true;
            }
            
            if (bAdjustingSensibility && press == null) bAdjustingSensibility = false;
        
            if (old_press == "control_autopowerup_button" && press == null)
            {
            	audio.Play();
                info.usuario.control_autopowerup = !info.usuario.control_autopowerup;
            }
            if (old_press == "control_type_normal_bt" && press == null)
            {
            	audio.Play();
                // Control type codes are 0, 2 and 10; UpdateControlPanelUI matches the same
                // values.
                info.usuario.control_type = 0;
                info.usuario.guardar = "OK";
            }
            if (old_press == "control_type_auto_bt" && press == null)
            {
            	audio.Play();
                info.usuario.control_type = 2;
                info.usuario.guardar = "OK";
            }
            if (old_press == "control_type_arcade_bt" && press == null)
            {
            	audio.Play();
                info.usuario.control_type = 10;
                info.usuario.guardar = "OK";
            }
            if (old_press == "bt_accept" && press == null)
            {
                info.ReproducirSonido(2);
                Resources.UnloadUnusedAssets();
                // Destroy takes effect at the end of the frame, so the rest of Update still runs
                // this frame.
                Destroy(gameObject);
            }
            old_press = "";
            // This frame's press becomes the previous press for the next frame's release checks.
            if (press != null) old_press = press.name;
        }
        
        if (bAdjustingSensibility) UpdateSensibilityBullet();
        UpdateControlPanelUI();
    }
    
    public virtual void UpdateControlPanelUI()
    {
        if (info != null && info.usuario != null)
        {
            // While any button is held the button frames are left untouched; they are redrawn on
            // the first frame after release, once the new value is stored.
            if (old_press == "")
            {
                ((Animacion)autopowerup_but.GetComponent(typeof(Animacion))).CambiarAnimacion((!info.usuario.control_autopowerup) ? 0 : 1, (!info.usuario.control_autopowerup) ? 0 : 1, 0);
                if (info.usuario.control_type == 0) ((Animacion)control_normal_bt.GetComponent(typeof(Animacion))).CambiarAnimacion(1, 1, 0); else ((Animacion)control_normal_bt.GetComponent(typeof(Animacion))).CambiarAnimacion(0, 0, 0);
                if (info.usuario.control_type == 2) ((Animacion)control_auto_bt.GetComponent(typeof(Animacion))).CambiarAnimacion(1, 1, 0); else ((Animacion)control_auto_bt.GetComponent(typeof(Animacion))).CambiarAnimacion(0, 0, 0);
                if (info.usuario.control_type == 10) ((Animacion)control_arcade_bt.GetComponent(typeof(Animacion))).CambiarAnimacion(1, 1, 0); else ((Animacion)control_arcade_bt.GetComponent(typeof(Animacion))).CambiarAnimacion(0, 0, 0);
            }
            
            // Thumbnail frame index: type 0 gives 0, type 2 gives 2, and type 10 gives 4.
            int control_imgindex = (info.usuario.control_type != 10)? info.usuario.control_type : 4;
            ((Animacion)control_thumb_img.GetComponent(typeof(Animacion))).CambiarAnimacion(control_imgindex, control_imgindex + 1, 3);
            
            // Maps sensitivity 0..1 onto -1.7..1.7; for example, 0.25 gives -1.7 + 0.25 * 3.4 =
            // -0.85.
            float sensibility_pos = -sensibility_bullet_range + info.usuario.control_tilt_sensitibity * sensibility_bullet_range * 2;
            sensibility_bullet.transform.localPosition = new Vector3 (sensibility_pos,sensibility_bullet.transform.localPosition.y,sensibility_bullet.transform.localPosition.z);
        }
    }
    
    public virtual void UpdateSensibilityBullet()
    {
        // When there is neither a touch nor a held mouse button, the pointer falls back to world x
        // 0.
        Vector3 touch_pos = new Vector3(0, 0, -0.001f);
        if (Input.touchCount > 0) touch_pos = Camera.main.ScreenToWorldPoint((Vector3)Input.touches[0].position); else if (Input.GetMouseButton(0)) touch_pos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
        // Horizontal pointer offset from the slider's parent, used directly as the bullet's local
        // x.
        float objXPos = touch_pos.x - sensibility_bullet.transform.parent.position.x;
        float sensibility_pos = Mathf.Clamp (objXPos, -sensibility_bullet_range, sensibility_bullet_range);
        sensibility_bullet.transform.localPosition = new Vector3 (sensibility_pos,sensibility_bullet.transform.localPosition.y,sensibility_bullet.transform.localPosition.z);
        // Inverse of the mapping in UpdateControlPanelUI; x 0.85 gives (0.85 + 1.7) / 3.4 = 0.75.
        info.usuario.control_tilt_sensitibity = Mathf.Clamp((sensibility_bullet.transform.localPosition.x + sensibility_bullet_range) / (sensibility_bullet_range*2), 0, 1);
    }
}
