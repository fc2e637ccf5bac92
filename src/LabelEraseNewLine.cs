/*
 * Removes every newline (\n) from the attached UILabel's text each frame, so text set later by
 * other code is flattened too. Without a UILabel it does nothing.
 */
using UnityEngine;
using System;

/// <summary>
/// UILabelの文字列から改行を消す
/// </summary>
public class LabelEraseNewLine : MonoBehaviour
{
    private UILabel label = null;
    private string text = null;

    private void Start()
    {
        this.label = base.gameObject.GetComponent<UILabel>();
    }
    private void Update()
    {
        if (this.label == null )
        {
            return;
        }

        this.label.text = this.label.text.Replace( "\n", string.Empty );
    }
}
