/*
 * Plays a stamp-in effect. The sprite is shown, then iTween fades it in from fully transparent and
 * shrinks it from an enlarged scale back to its current scale after the same delay. An optional
 * sound plays once the fade has had time to finish.
 */
using UnityEngine;

public class StampingEffectSprite : BasicSpriteSetup {

    protected Vector3 m_localScale;
    protected Audio m_playAudioType;

    public void startAnimate(float _timeDelay = 0.0f, float _playTime = 0.25f, float _scaleFrom = 2.5f, Audio _soundTypeWhileStart = Audio.NONE){
        gameObject.renderer.enabled = true;

        // The current scale is captured before ScaleFrom, so the start size is relative to it;
        // e.g. a scale of 1 with _scaleFrom 2.5 starts at 2.5 and shrinks to 1.
        m_localScale = gameObject.transform.localScale;

        iTween.FadeFrom(gameObject, iTween.Hash("amount", 0, 
                                               "time", _playTime, 
                                               "easeType", iTween.EaseType.easeInCirc, 
                                               "delay", _timeDelay));
        
        iTween.ScaleFrom(gameObject, iTween.Hash("scale", m_localScale * _scaleFrom, 
                                                 "time", _playTime + 0.05f, 
                                                 "easeType", iTween.EaseType.easeInCirc, 
                                                 "delay", _timeDelay));
        
        if(_soundTypeWhileStart != Audio.NONE)
        {
            m_playAudioType = _soundTypeWhileStart;
            // The sound is timed for when the fade ends. The type is kept in m_playAudioType
            // because Invoke can only call a method with no parameters.
            Invoke("playTheSound", _timeDelay + _playTime);
        }
    }

    private void playTheSound()
    {
        MonoSingleton<AudioManager>.Instance.PlaySoundEffect(m_playAudioType);
    }
}
