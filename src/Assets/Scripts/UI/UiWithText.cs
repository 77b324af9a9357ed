/*
 * Sprite with one optional text mesh that is set only when assigned; the picture toggle affects
 * only this renderer.
 */
using UnityEngine;

public class UiWithText : BasicSpriteSetup {

    public TextMesh m_textMesh;

    public void setPictureEnable(bool _enable){
        gameObject.renderer.enabled = _enable;
    }

    public void setTextStr(string _txtStr){
        if(m_textMesh != null){
            m_textMesh.text = _txtStr;
        }
    }
}
