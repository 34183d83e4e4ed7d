/*
 * Lays out a notification box built from eleven scaled child pieces so that its body, header and
 * footer fit a requested width and height. The default size is set in the constructor and applied
 * in Awake. SetBoxSize replaces the size and lays the box out again at once. ComposeBox first
 * fixes the vertical sizes and positions, then the widths and horizontal positions, which read the
 * heights already set.
 */
using UnityEngine;
using System;

[Serializable]
public class NotificationBoxComposer : MonoBehaviour
{
    private float box_h;
    private float box_w;
    
    public NotificationBoxComposer()
    {
        box_h = 7.92f;
        box_w = 7.39f;
    }
    
    public virtual void SetBoxSize(float _w, float _h)
    {
        box_w = _w;
        box_h = _h;
        ComposeBox();
    }
    
    public virtual void Awake()
    {
        ComposeBox();
    }
    
    public virtual void ComposeBox()
    {
        // The child paths are fixed; if any piece is missing, the first access to it throws.
        Transform m_bg = transform.FindChild("box_main/box_bg_center");
        Transform h_bg = transform.FindChild("box_header/box_header_bg");
        Transform f_bg = transform.FindChild("box_footer/box_footer_bg");
        Transform mr = transform.FindChild("box_main/box_bg_r");
        Transform ml = transform.FindChild("box_main/box_bg_l");
        Transform hr = transform.FindChild("box_header/box_header_r");
        Transform hl = transform.FindChild("box_header/box_header_l");
        Transform hu = transform.FindChild("box_header/box_header_up");
        Transform fr = transform.FindChild("box_footer/box_footer_r");
        Transform fl = transform.FindChild("box_footer/box_footer_l");
        Transform fd = transform.FindChild("box_footer/box_footer_down");
        
        // The body gets whatever height the header and footer leave. For example, box_h 7.92 with
        // a header and footer 1 tall each gives 5.92.
        float main_h = box_h - h_bg.lossyScale.y - f_bg.lossyScale.y;
        m_bg.localScale = new Vector3(m_bg.localScale.x, main_h, m_bg.localScale.z);
        
        float m_bgh = m_bg.localScale.y;
        mr.localScale = new Vector3(mr.localScale.x, m_bgh, mr.localScale.z);
        ml.localScale = new Vector3(ml.localScale.x, m_bg.lossyScale.y, ml.localScale.z);
        
        // The header group sits just above the body, at the body centre plus half the body height
        // plus half the header height.
        float hb_posy = m_bg.localPosition.y + m_bg.lossyScale.y * 0.5f + h_bg.lossyScale.y * 0.5f;
        h_bg.parent.localPosition = new Vector3(h_bg.parent.localPosition.x, hb_posy, h_bg.parent.localPosition.z);
        
        // Pins the top strip to the top edge inside the header.
        float hu_posy = h_bg.localScale.y * 0.5f - hu.localScale.y * 0.5f;
        hu.localPosition = new Vector3(hu.localPosition.x, hu_posy, hu.localPosition.z);
        
        // Mirrors the header placement so the footer group sits just below the body.
        float fb_posy = -m_bg.localPosition.y - m_bg.lossyScale.y * 0.5f - f_bg.lossyScale.y * 0.5f;
        f_bg.parent.localPosition = new Vector3(f_bg.parent.localPosition.x, fb_posy, f_bg.parent.localPosition.z);
        
        // Pins the bottom strip to the bottom edge inside the footer.
        float fd_posy = -f_bg.localScale.y * 0.5f + fd.localScale.y * 0.5f;
        fd.localPosition = new Vector3(fd.localPosition.x, fd_posy, fd.localPosition.z);
        
        // The width is set only after the vertical pass and before the side pieces are placed,
        // because their positions read this new width.
        m_bg.localScale = new Vector3(box_w, m_bg.localScale.y, m_bg.localScale.z);
        
        // The side pieces sit inside the body's edges, inset by half their own width.
        float r_posx = m_bg.lossyScale.x * 0.5f - mr.localScale.x * 0.5f;
        mr.localPosition = new Vector3(r_posx, mr.localPosition.y, mr.localPosition.z);
        
        float l_posx = -m_bg.localScale.x * 0.5f + ml.localScale.x * 0.5f;
        ml.localPosition = new Vector3(l_posx, ml.localPosition.y, ml.localPosition.z);
        
        // The header width is box_w minus the left corner's width plus the right corner's width;
        // with equal corners it equals box_w.
        float hbs = box_w - hl.localScale.x + hr.localScale.x;
        h_bg.localScale = new Vector3(hbs, h_bg.localScale.y, h_bg.localScale.z);
        
        float hu_scalex = h_bg.localScale.x;
        // The top strip takes the full header width.
        hu.localScale = new Vector3(hu_scalex, hu.localScale.y, hu.localScale.z);
        
        float hr_posx = h_bg.lossyScale.x * 0.5f - hr.lossyScale.x * 0.5f;
        hr.localPosition = new Vector3(hr_posx, hr.localPosition.y, hr.localPosition.z);
        
        // The left corner sits outside the header's left edge, while the right corner sits inside
        // its right edge.
        float hl_posx = -h_bg.lossyScale.x * 0.5f - hl.lossyScale.x * 0.5f;
        hl.localPosition = new Vector3(hl_posx, hl.localPosition.y, hl.localPosition.z);
        
        // The footer width follows the same rule as the header, using the footer's corners.
        float fsw = box_w - fl.localScale.x + fr.localScale.x;
        f_bg.localScale = new Vector3(fsw, f_bg.localScale.y, f_bg.localScale.z);
        
        float fd_scalex = f_bg.localScale.x;
        fd.localScale = new Vector3(fd_scalex, fd.localScale.y, fd.localScale.z);
        
        float fr_posx = f_bg.localScale.x * 0.5f - fr.localScale.x * 0.5f;
        fr.localPosition = new Vector3(fr_posx, fr.localPosition.y, fr.localPosition.z);
        
        // As with the header, the left footer corner sits outside the left edge.
        float fl_posx = -f_bg.localScale.x * 0.5f - fl.localScale.x * 0.5f;
        fl.localPosition = new Vector3(fl_posx, fl.localPosition.y, fl.localPosition.z);
    }
    
    public virtual void Main()
    {
    }
}
