/*
 * Pages through numbered help images, 1 to PaperMax, loaded by ResourcesBytesLoader with a name
 * prefix chosen by language. OpenHelp resets to page 1. NextPaper and PrevPaper clamp the page,
 * toggle the arrow buttons and keep the page label in step. EndPaper hides the help and records in
 * PlayerPrefs that it was read.
 */
using UnityEngine;

public class HelpManager : MonoBehaviour
{
    public ResourcesBytesLoader resourcesBytesLoader;
    public GameObject helpPaper;
    public UISprite prevPaperButton;
    public UISprite nextPaperButton;
    public UILabel pageIndexLabel;
    public UILabel endLabel;
    public GameObject endObject;
    public GameObject flagEndObject;
    public UIPanel endPanel;
	private string paperName;
    public string tutorialSpriteNameJp = "help_jp_";
    public string tutorialSpriteNameEn = "help_jp_";
	public string HelpFlagKey = "HelpFlagKey";
	public int PaperMax = 8;
    private int paperNo = -1;

	/// <summary>
	/// A false value is ignored, so once marked read the help stays read.
	/// </summary>
	public bool HelpFlag {
		get {
			return (PlayerPrefs.GetInt(this.HelpFlagKey, 0) == 1) ? true : false;
		}
		set {
			if (value) {
				PlayerPrefs.SetInt(this.HelpFlagKey, 1);
			}
		}
	}

    /// <summary>
    /// Must run before paging, because it sets the prefix and page 1; the loader takes endPanel's
    /// render queue.
    /// </summary>
    public void OpenHelp()
    {
        this.resourcesBytesLoader.uiPanel = this.endPanel;
        InitPaper();
        if ( this.endLabel )
        {
            this.endLabel.text = MainManager.instance.GetLanguageIsJapanese( false ) ? "閉じる" : "Close";
        }
        if ( this.flagEndObject )
        {
            this.flagEndObject.SetActive( this.HelpFlag );
        }
    }

    private void InitPaper()
    {
        this.helpPaper.SetActive(true);
        this.paperName = ( !MainManager.instance.GetLanguageIsJapanese( false ) ) ? this.tutorialSpriteNameEn : this.tutorialSpriteNameJp;
        paperNo = 1;
        // Each page is a resource named prefix plus number, so help_jp_ and page 3 give help_jp_3.
        this.resourcesBytesLoader.Set( paperName + paperNo );
        this.prevPaperButton.gameObject.SetActive( false );
        this.nextPaperButton.gameObject.SetActive( true );

        SetPageIndex();
    }
    private void NextPaper()
    {
        this.paperNo++;
        // Clamped to PaperMax, where the next button hides; with PaperMax 8, page 8 is last.
        if ( this.paperNo >= PaperMax )
        {
            this.paperNo = PaperMax;
            this.nextPaperButton.gameObject.SetActive( false );
        }
        else
        {
            this.nextPaperButton.gameObject.SetActive( true );
        }
        this.prevPaperButton.gameObject.SetActive( true );

        this.SetPageIndex();
        this.resourcesBytesLoader.Set( paperName + this.paperNo );
    }
    private void PrevPaper()
    {
        this.paperNo--;
        if (this.paperNo <= 1)
        {
            this.paperNo = 1;
            this.prevPaperButton.gameObject.SetActive( false );
        }
        else
        {
            this.prevPaperButton.gameObject.SetActive( true );
        }
        this.nextPaperButton.gameObject.SetActive( true );

        this.SetPageIndex();
        this.resourcesBytesLoader.Set( paperName + this.paperNo );
    }
    private void EndPaper()
    {
		HelpFlag = true;
		helpPaper.SetActive (false);
    }

    private void SetPageIndex()
    {
        this.pageIndexLabel.text = this.paperNo + "/" + PaperMax;
		// When set, endObject shows only on the last page.
		if( this.endObject ) endObject.gameObject.SetActive( paperNo == PaperMax );
    }
}
