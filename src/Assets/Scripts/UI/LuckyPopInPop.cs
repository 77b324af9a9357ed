/*
 * A pop-up inside a pop-up that shows either a set of item icons or one item with an amount. After
 * setTheContents fills it, startAnimate shows it and fades it out. When the fade completes, it is
 * hidden and every renderer is restored to opaque for reuse.
 */
using UnityEngine;
using System.Collections.Generic;

public class LuckyPopInPop : MonoBehaviour {
    //DATA
    public List<BasicSpriteSetup>       m_contents;
    public BasicSpriteSetup             m_popBg;
    public FloatingObjects              m_contentWithText;

    public void setTheContents(LuckyPackEntry[] _entries){
        // m_contents must hold at least _entries.Length sprites, or the indexing throws; each icon
        // comes from the entry's item id.
        for (int i = 0; i < _entries.Length; i++) {
            //setup sprite
            m_contents[i].setTextureByName(PlayerSystem.getInstance().getInventory().getItemTexName(_entries[i].m_itemId));
            
            //turn ON
            m_contents[i].gameObject.SetActive(true);
        }

        // make sure the float is turned OFF
        m_contentWithText.gameObject.SetActive(false);
    }

    public void setTheContents(ItemID _itemId, int _amount){
        // Cancels any running fade and resets all parts before the new single item is shown.
        iTween.Stop(gameObject);// ANIM - stop animation
        onFadeOut();
        
        setEverythingToInit();
        
        m_contentWithText.gameObject.SetActive(true);

        // N0 adds group separators and drops decimals, e.g. 12345 becomes 12,345 in an English
        // culture. Other item ids keep whatever picture was set before.
        string _str = _amount.ToString("N0");

        if(_itemId == ItemID.GOLD){
            m_contentWithText.setPicture(GlobalDefination.FloatingType.GOLD);
        }else if(_itemId == ItemID.FP_EXENTRY){
            m_contentWithText.setPicture(GlobalDefination.FloatingType.FP_TICKET);
            _str = "+ " + _str;
        }

        m_contentWithText.setFloatingText(_str);
    }

    protected void setEverythingToInit(){
        // set Bg 
        m_popBg.gameObject.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);

        // set contents
        for (int i = 0; i < m_contents.Count; i++) {
            m_contents[i].gameObject.renderer.material.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
            m_contents[i].gameObject.SetActive(false);
        }

        m_contentWithText.setEverythingToOpaque();
    }

    public void startAnimate(){
        // set ON
        m_popBg.gameObject.SetActive(true);
        // Shown at full opacity; after a 1.5 s hold, iTween fades to 0 over 0.6 s and calls
        // onFadeOut on this object.
        gameObject.SetActive(true);

        // ANIM - fadeOut
        iTween.FadeTo(gameObject, iTween.Hash("amount", 0.0f, 
                                              "time", 0.6f, 
                                              "easeType", iTween.EaseType.linear, 
                                              "delay", 1.5f,
                                              "oncomplete", "onFadeOut", "oncompletetarget", gameObject));
    }

    // call back.
    private void onFadeOut(){
        // clean the thing
        gameObject.SetActive(false);
        // Colours are reset after hiding, so the next showing starts opaque.
        setEverythingToInit();
    }
}
