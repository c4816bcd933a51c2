/*
 * Shows one page image at a time, plays a flip sound on each change, and shows only the button
 * with the same index as the page. Each enable resets to page 0.
 */
using UnityEngine;
using UnityEngine.Video;
using UnityEngine.UI;

public class PageFlipper : MonoBehaviour
{
	[SerializeField] AudioSource audioSource;
	[SerializeField] AudioClip pageFlipClip;
	[SerializeField] Button[] buttons;
	[SerializeField] Image[] pages = new Image[] { };

	public void SetActivePage(int index)
	{
		for (int i = 0; i < pages.Length; ++i)
			pages[i].gameObject.SetActive(index == i);

		audioSource.PlayOneShot(pageFlipClip);

		for (int i = 0; i < buttons.Length; ++i)
			buttons[i].gameObject.SetActive(i == index);
	}

    public void ShowNextPage()
    {
        int activePage = -1;
        for (int i = 0; i < pages.Length; ++i)
        {
            if (pages[i].gameObject.activeSelf)
            {
                activePage = i;
                break;
            }
        }
        
        // Wraps around, so with 3 pages, page 2 goes to 0. When no page is active, -1 gives page
        // 0.
        SetActivePage((activePage + 1) % pages.Length);
    }

	void OnEnable()
	{
		SetActivePage(0);
	}
}
