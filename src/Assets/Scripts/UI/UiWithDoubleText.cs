/*
 * Sprite with two optional text meshes. setTextStr skips any mesh that is unassigned, and
 * setPictureEnable toggles only the sprite's own renderer.
 */
using UnityEngine;

public class UiWithDoubleText : BasicSpriteSetup {

    public TextMesh m_textMesh1;
    public TextMesh m_textMesh2;

    public void setPictureEnable(bool _enable){
        gameObject.renderer.enabled = _enable;
    }
    
    public void setTextStr(string _txtStr1, string _txtStr2){
        if(m_textMesh1 != null){
            m_textMesh1.text = _txtStr1;
        }

        if(m_textMesh2 != null){
            m_textMesh2.text = _txtStr2;
        }
    }
}
