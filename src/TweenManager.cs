/*
 * Enables the tween and label components on its own object and plays particle systems in its
 * descendants. It can also cascade through child TweenManagers. OnActiveAll covers this object.
 * OnActiveTweenAll walks the children depth-first and calls OnActiveAll on each child
 * TweenManager, but not on the root's own. The static helpers instead set tween durations to zero
 * across a hierarchy, leaving the components attached.
 */
using UnityEngine;

public class TweenManager : MonoBehaviour {

    public void OnActiveAll()
    {
        OnActivePosition();
        OnActiveScale();
        OnActiveLabel();
        OnActiveParticleAllPlay();
    }
    public void OnActivePosition()
    {
        // GetComponents searches only this GameObject, not its children, and every TweenPosition
        // found is enabled.
        TweenPosition[] tp = this.GetComponents<TweenPosition>();
        if (tp != null) {
            for (int i = 0; i < tp.Length; i++) {
                if (tp[i] != null) {
                    tp[i].enabled = true;
                }
            }
        }
    }
    public void OnActiveScale()
    {
        TweenScale[] ts = this.GetComponents<TweenScale>();
        if (ts != null) {
            for (int i = 0; i < ts.Length; i++) {
                if (ts[i] != null) {
                    ts[i].enabled = true;
                }
            }
        }
    }
    public void OnActiveLabel()
    {
        UILabel[] labels = this.GetComponents<UILabel>();
        if(labels != null)
        {
            for(int i = 0; i < labels.Length; i++)
            {
                if(labels[i] != null)
                {
                    labels[i].enabled = true;
                }
            }
        }
    }
    public void OnActiveParticleAllPlay()
    {
        OnActiveParticleAllPlayRoop(gameObject);
    }
    /// <summary>
    /// Depth-first: a child's descendants are handled before the child itself. The GameObject
    /// passed in is never checked for a ParticleSystem, only its descendants.
    /// </summary>
    public void OnActiveParticleAllPlayRoop( GameObject gameObject )
    {
        for (int i = 0; i < gameObject.transform.childCount; i++) {
            Transform child = gameObject.transform.GetChild(i);
            if( child != null)
            {
                OnActiveParticleAllPlayRoop( child.gameObject );
                if (child.GetComponent<ParticleSystem>() != null)
                {
                    child.GetComponent<ParticleSystem>().Play();
                }
            }
        }
    }


    public void OnActiveTweenAll()
    {
        OnActiveTweenAllRoop(gameObject);
    }
    /// <summary>
    /// Children are recursed into before their own TweenManager runs, so deeper managers fire
    /// first.
    /// </summary>
    public void OnActiveTweenAllRoop(GameObject gameObject)
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Transform child = gameObject.transform.GetChild(i);
            if (child != null)
            {
                OnActiveTweenAllRoop(child.gameObject );
                TweenManager tm = child.GetComponent<TweenManager>();
                if (tm != null)
                {
                    tm.OnActiveAll();
                }
            }
        }
    }



    /// <summary>
    /// TweenManager なるべくremoveComonponetしないように
    /// </summary>
    /// <param name="gameObject"></param>
    static public void TweenSkipAll(GameObject gameObject)
    {
        TweenSkipAllRoop(gameObject);
    }
    /// <summary>
    /// Every descendant is visited, but the root is not. Only the first TweenScale and
    /// TweenPosition on each object are touched, since GetComponent returns one component.
    /// </summary>
    static public void TweenSkipAllRoop(GameObject gameObject)
    {
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            Transform child = gameObject.transform.GetChild(i);
            if (child != null)
            {
                TweenSkipAllRoop(child.gameObject);
                PositionSkip(child);
                ScaleSkip(child);
            }
        }
    }
    static public void ScaleSkip(Transform transform)
    {
        if (transform == null) return;
        TweenScale tw = transform.GetComponent<TweenScale>();
        if (tw == null) return;
        // Only the duration changes, and the component stays attached.
        tw.duration = 0;
    }
    static public void PositionSkip(Transform transform)
    {
        if (transform == null) return;
        TweenPosition tw = transform.GetComponent<TweenPosition>();
        if (tw == null) return;
        tw.duration = 0;
    }


}
