/*
 * Runs a rotating news banner. Init stores a news package and its sprite list, hides the arrow
 * buttons when there is only one sprite, shows the first item and activates the object. While more
 * than one sprite exists, Update moves to the next item every eight seconds. ShowLeftSprite and
 * ShowRightSprite step through the items by hand, wrap around at either end and reset the timer.
 * The same index reads both items and sprites, so each sprite index is expected to have a matching
 * item. BannerPressed acts on the current item by its type: it opens a large message view, prompts
 * the app store or opens a link.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class NewsBanner : MonoBehaviour
{
    [SerializeField]
    private Image m_image;

    [SerializeField]
    private TextMeshProUGUI m_timestamp;

    [SerializeField]
    private TextMeshProUGUI m_title;

    [SerializeField]
    private TextMeshProUGUI m_body;

    [SerializeField]
    private GameObject m_leftButton;

    [SerializeField]
    private GameObject m_rightButton;

    [SerializeField]
    private GameObject m_messageContent;

    [SerializeField]
    private TextMeshProUGUI m_messageTitle;

    [SerializeField]
    private TextMeshProUGUI m_messageTimeStamp;

    [SerializeField]
    private TextMeshProUGUI m_messageAuthor;

    [SerializeField]
    private InboxMessageLarge m_inboxMessageLarge;

    [SerializeField]
    private GameObject m_newsContainer;

    private NewsPackage m_newsPackage;

    /// <summary>
    /// -1 means nothing has been shown yet. The first RefreshImages raises it to 0, and
    /// BannerPressed ignores presses while it is still -1.
    /// </summary>
    private int m_currentImage = -1;

    /// <summary>
    /// Seconds an item stays on screen before Update advances it.
    /// </summary>
    private const float m_maxUpdateTime = 8f;

    private float m_currentUpdateTime;

    private List<Sprite> m_sprites = new List<Sprite>();

    /// <summary>
    /// This write-only setter lets other code restart or shift the countdown to the next automatic
    /// advance.
    /// </summary>
    public float CurrentUpdateTime
    {
        set
        {
            m_currentUpdateTime = value;
        }
    }

    private void Awake()
    {
    }

    /// <summary>
    /// An empty sprite list does nothing beyond storing the package and list. The banner keeps its
    /// current active state and the index stays -1.
    /// </summary>
    public void Init(NewsPackage np, List<Sprite> sprites)
    {
        m_newsPackage = np;
        m_sprites = sprites;
        if (m_sprites.Count > 0)
        {
            if (m_sprites.Count == 1)
            {
                m_leftButton.SetActive(false);
                m_rightButton.SetActive(false);
            }
            // The private Init goes through RefreshImages, which raises the index from -1 so that
            // item 0 is shown.
            Init();
            base.gameObject.SetActive(true);
        }
    }

    public void ShowLeftSprite()
    {
        // Wraps backward: with 3 sprites, index 0 drops to -1 and becomes 2.
        m_currentImage--;
        if (m_currentImage < 0)
        {
            m_currentImage = m_sprites.Count - 1;
        }
        m_title.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(m_newsPackage.items[m_currentImage].title));
        m_body.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(m_newsPackage.items[m_currentImage].body));
        long mTimestamp = m_newsPackage.items[m_currentImage].mTimestamp;
        if (mTimestamp != -1)
        {
            // mTimestamp counts milliseconds since the Unix epoch in UTC. A value of -1 marks an
            // item with no date and leaves the text empty.
            System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(mTimestamp);
            m_timestamp.text = dateTime.ToShortDateString();
        }
        else
        {
            m_timestamp.text = string.Empty;
        }
        m_image.sprite = m_sprites[m_currentImage];
        // Resetting the timer gives a hand-picked item the full eight seconds before Update moves
        // on.
        m_currentUpdateTime = 0f;
    }

    public void ShowRightSprite()
    {
        m_currentImage++;
        // Wraps forward: with 3 sprites, index 2 rises to 3 and becomes 0.
        if (m_currentImage > m_sprites.Count - 1)
        {
            m_currentImage = 0;
        }
        m_title.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(m_newsPackage.items[m_currentImage].title));
        m_body.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(m_newsPackage.items[m_currentImage].body));
        long mTimestamp = m_newsPackage.items[m_currentImage].mTimestamp;
        if (mTimestamp != -1)
        {
            System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(mTimestamp);
            m_timestamp.text = dateTime.ToShortDateString();
        }
        else
        {
            m_timestamp.text = string.Empty;
        }
        m_image.sprite = m_sprites[m_currentImage];
        m_currentUpdateTime = 0f;
    }

    private void Init()
    {
        RefreshImages();
        Show();
    }

    private void Update()
    {
        // With a single sprite there is nothing to rotate, so the timer never runs.
        if (m_sprites.Count > 1)
        {
            m_currentUpdateTime += Time.deltaTime;
            if (m_currentUpdateTime >= m_maxUpdateTime)
            {
                RefreshImages();
                m_currentUpdateTime = 0f;
            }
        }
    }

    /// <summary>
    /// Shared advance step for Init and Update. It does not reset the timer itself, so Update
    /// resets it after the call.
    /// </summary>
    private void RefreshImages()
    {
        m_currentImage++;
        if (m_currentImage > m_sprites.Count - 1)
        {
            m_currentImage = 0;
        }
        // The index still advances when no package is set; only the displayed content is skipped.
        if (m_newsPackage != null)
        {
            m_title.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(m_newsPackage.items[m_currentImage].title));
            m_body.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(m_newsPackage.items[m_currentImage].body));
            long mTimestamp = m_newsPackage.items[m_currentImage].mTimestamp;
            if (mTimestamp != -1)
            {
                System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(mTimestamp);
                m_timestamp.text = dateTime.ToShortDateString();
            }
            else
            {
                m_timestamp.text = string.Empty;
            }
            m_image.sprite = m_sprites[m_currentImage];
        }
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

    private void OnDestroy()
    {
    }

    public void BannerPressed()
    {
        if (m_currentImage != -1)
        {
            NewsPackageItem newsPackageItem = m_newsPackage.items[m_currentImage];
            if (!string.IsNullOrEmpty(newsPackageItem.type))
            {
                // Type values must match exactly, case included. Any other type, or "url" without
                // arg1, does nothing.
                if (string.Compare(newsPackageItem.type, "patch") == 0)
                {
                    // Swaps the news container for the message canvas, then fills the title,
                    // author, date and large body text.
                    m_newsContainer.SetActive(false);
                    m_messageContent.GetComponent<Canvas>().enabled = true;
                    long mTimestamp = newsPackageItem.mTimestamp;
                    // The date is built even when the value is -1, but it is then replaced by
                    // empty text.
                    System.DateTime dateTime = new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddMilliseconds(mTimestamp);
                    m_messageTitle.SetLocalisedText(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(newsPackageItem.title));
                    // The author is passed through as it is, not through GetLocalisedString like
                    // the title.
                    m_messageAuthor.SetLocalisedText(newsPackageItem.author);
                    m_messageTimeStamp.text = mTimestamp != -1 ? dateTime.ToShortDateString() : string.Empty;
                    m_inboxMessageLarge.Init(MonoSingleton<MeltaLorLocalisation>.Instance.GetLocalisedString(newsPackageItem.largeMessage));
                }
                else if (string.Compare(newsPackageItem.type, "url-update") == 0)
                {
                    MonoSingleton<AppController>.Instance.PromptGoToAppStore();
                }
                else if (string.Compare(newsPackageItem.type, "url") == 0 && !string.IsNullOrEmpty(newsPackageItem.arg1))
                {
                    Application.OpenURL(newsPackageItem.arg1);
                }
            }
        }
    }

    public void Show()
    {
        // Show and Hide only toggle the GameObject. The index and timer are left as they are, so
        // rotation resumes from the same item.
        base.gameObject.SetActive(true);
    }

    public void Hide()
    {
        base.gameObject.SetActive(false);
    }
}
