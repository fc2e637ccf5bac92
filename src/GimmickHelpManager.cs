/*
 * Steps through a list of help page objects and keeps only the current one active. It hides the
 * next or previous button at either end and shows a one-based page count each frame. The pages sit
 * in a MessageWindow that OpenHelp and EndPaper open and close.
 */
using UnityEngine;
using Cross;

public class GimmickHelpManager : MonoBehaviour
{
    public UILabel pageLabel;
	public System.Collections.Generic.List<GameObject> pageList;
	
	public GameObject prevButton;
	public GameObject nextButton;
	
	public MessageWindow window;
	
	private int pageNumber;
	
	void Start ()
	{
		pageList[this.pageNumber].SetActive(true);
		if ((this.pageNumber + 1) >= this.pageList.Count)
		{	
			this.nextButton.SetActive (false);
		}
		
	}
	void Update()
	{
        this.pageLabel.text = ( this.pageNumber + 1 ) + "/" + this.pageList.Count;
	}

	void NextPaper()
	{
		this.pageList[this.pageNumber].SetActive(false);
		this.pageNumber++;
		
		// The index stays in range only because next is hidden on the last page and prev on the
		// first.
		if ((this.pageNumber + 1) >= this.pageList.Count)
		{	
			this.nextButton.SetActive (false);
		}
		
		this.pageList[this.pageNumber].SetActive(true);
         
        this.prevButton.SetActive ( true );
	}
	void PrevPaper()
	{
		this.pageList[this.pageNumber].SetActive(false);
		this.pageNumber--;
		
		if (this.pageNumber <= 0)
		{	
			this.prevButton.SetActive (false);
		}
		
		this.pageList[this.pageNumber].SetActive(true);

         this.nextButton.SetActive (true);
	}
	void EndPaper()
	{
		this.window.Close();
	}
    void OpenHelp()
    {
        this.window.Open();
    }
}
