/*
 * Runs a self-advancing banner carousel of news pages, with a dot gauge and a scrolling label of
 * event titles. The bannerList getter builds its list on first read. It gathers news from server
 * events, or from default banners if there are none, and creates one page object per entry. The
 * curBanner setter keeps the index in range and moves the gauge dot. SetCurrentBanner centers the
 * matching page. Update advances pages on a timer, and NGUI centering feeds back through OnCenter.
 * When server events change, the cache is cleared, the pages are rebuilt and the carousel returns
 * to page 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewsPanel : MonoBehaviour
{
	public GameObject	eventWidget;
	public UICenterOnChild	centerOnChild;
	public UIScrollView	scrollView;
	public UIWrapContent	wrapContent;

	public GameObject	newsPagePrefab;
	public UIImageGauge bannerGauge;

	public FlowLabel    eventLabel;

	private int _curBanner	= 0;
	public int curBanner
	{
		// Assigning this reads bannerList, which builds the pages on first use. An index that
		// Valid rejects wraps back to 0. In a revised two-banner list the dot index is value % 2,
		// so page 3 lights dot 1.
		set
		{
			this._curBanner = value;
			if ( !bannerList.Valid( this._curBanner ) )
				this._curBanner = 0;

			bannerGauge.SetAsActiveSprite( );

			if( bannerCountRevised )
				bannerGauge.SetSpriteAt( this._curBanner % 2, "bannerdotselect" );
			else
				bannerGauge.SetSpriteAt( this._curBanner, "bannerdotselect" );
		}
		get
		{
			return this._curBanner;
		}
	}

	/// <summary>
	/// Unscaled seconds since the last page change or touch, compared against EventBannerInterval.
	/// </summary>
	private float elapsed	= 0f;
	/// <summary>
	/// Set in Start because Unity runs OnEnable before Start on the first enable. This way OnEnable
	/// only re-centers on later enables.
	/// </summary>
	private bool started	= false;

	private bool bannerCountRevised = false;

	private List<NewsData>	_bannerList			= null;
	private List<NewsData> bannerList
	{
		// Banners come from each server event enabled for EVENT_BANNER. Its extVal is split on
		// commas into news ids, and every news row of each id is appended in order. If this yields
		// nothing, every DEFAULT_BANNER row of the news table is used.
		get
		{
			if ( null == this._bannerList )
			{
				this._bannerList = new List<NewsData>( );

				List<ServerEvent> eventList = Global.me.serverEventManager.eventList;
				for (int i = 0, count = eventList.Count; i < count; ++i)
				{
					ServerEvent data = eventList[i];

					if(!data.IsEnable(EVENT_TYPE.EVENT_BANNER))
						continue;

					int [] newsIds = CommonUtil.ParseStrToIntArray( ",", data.extVal );
					for( int n =0 ; n < newsIds.Length ; ++n )
					{
						List<NewsData> newsData = Global.db.GetNewsDataList( newsIds[n] );
						if( newsData.Count > 0 )
						for (int j = 0 , count2 = newsData.Count; j < count2; ++j)
							this._bannerList.Add(newsData[j]);
					}
				}

				if ( 0 == this._bannerList.Count )
				{
					for (int i = 0, count = Global.db.newsTable.Count; i < count; ++i)
					{
						NewsData news = Global.db.newsTable[i];
						if ( NewsData.TYPE.DEFAULT_BANNER == news.type )
						{
							this._bannerList.Add( news );
						}
					}
				}

				// With exactly two banners, clones of both are appended, giving four pages while
				// the gauge keeps two dots. The flag drives the gauge count and dot index.
				bannerCountRevised = false;
				// revise bannerCount
				if( this._bannerList.Count == 2 )
				{
					this._bannerList.Add( this._bannerList[0].Clone());
					this._bannerList.Add( this._bannerList[1].Clone());
					bannerCountRevised = true;
				}

				this.MakeListItem();
				// The scroll view, and with it auto-advance in Update, is only active with more
				// than one page.
				scrollView.enabled = ( this._bannerList.Count > 1 );
				wrapContent.SortBasedOnScrollMovement();

				if( bannerCountRevised )
					bannerGauge.count = this._bannerList.Count - 2 ;
				else
					bannerGauge.count = this._bannerList.Count ;
			}

			return this._bannerList;
		}
		set
		{	
			// Any assignment, whatever its value, destroys the page objects and drops the cache,
			// so the next read rebuilds both.
			wrapContent.transform.DestroyAllChildren( );
			this._bannerList = null;
		}
	}

	
	void Awake()
	{
		Global.Event.addEventListener(CUSTOM_EVENT.SERVER_EVENT_UPDATED, this.gameObject, "OnUpdateServerEvent", 9999999);

		centerOnChild.onCenter = OnCenter;
	}
	
	void Start()
	{
        InitEventLabel();

		this.started = true;
		SetCurrentBanner( this.curBanner, true );
	}

	/// <summary>
	/// NGUI에서 타일이 중심에 왔을 때 호출될 때
	/// </summary>
	public void OnCenter( GameObject obj )
	{
		if ( null == obj )
			return;
		
		// Acts only when the centered page differs from curBanner, which avoids a redundant
		// CenterOn for the current page.
		NewsListItem item = obj.GetComponent<NewsListItem>( );
		if ( null != item 
		    && item.index != this.curBanner )
			SetCurrentBanner( item.index );
	}

	void OnEnable()
	{
		if (this.started)
			SetCurrentBanner(this.curBanner, true);
	}
	
	void Update()
	{
		// Holding the scroll view keeps resetting the timer, so pages never advance while the user
		// drags.
		if( scrollView.isPressed )
			elapsed = 0f;
		else
			elapsed += RealTime.deltaTime;

		if( elapsed > Global.constant.EventBannerInterval && scrollView.enabled )
		{
			int temp;
			// Stepping past the last page wraps to 0 through the setter, and SetCurrentBanner then
			// centers that page and resets the timer.
			curBanner = (temp = curBanner + 1);
			SetCurrentBanner( temp );
		}
	}

	void SetCurrentBanner( int banner, bool immediately=false  )
	{
		elapsed = 0f;
		curBanner = banner;

		// find the item on wrapping list
		int wrapLen = wrapContent.mChildren.Count;
		for( int i = 0; i < wrapLen ; ++i )
		{
			Transform child = wrapContent.mChildren[i];
			if( null == child )
				continue;

			NewsListItem item = child.gameObject.GetComponent<NewsListItem>();
			if( item != null && item.index == this.curBanner )
			{
				centerOnChild.CenterOn( item.gameObject.transform, immediately );
				break;
			}
		}
	}

	/// <summary>
	/// 이벤트 목록 팝업 열기
	/// </summary>
	public void OnClickShowEvent()
	{
		Global.GetPrefab<EventPopup>( ).Show( );
		
	}

	public void ResetRefreshInterval()
	{
		elapsed = 0f;
	}

	private void OnUpdateServerEvent()
	{
		this.bannerList = null;
		this.elapsed = 0f;
		// Reading bannerList here rebuilds it, and the carousel jumps to page 0 only when at least
		// one banner exists.
		if( this.bannerList.Valid(0) )
			SetCurrentBanner( 0 , true );

		InitEventLabel();
	}

	private void MakeListItem()
	{
		int listLen = this._bannerList.Count;
		for( int i = 0 ; i < listLen ; ++i )
		{
			UIDragScrollView child = NGUITools.AddChild( this.wrapContent.gameObject, this.newsPagePrefab ).GetComponent<UIDragScrollView>();
			if ( null == child )
				continue;
			
			child.scrollView = scrollView;
            // Pages are placed 700 units apart on x, and each is told its list index, which
            // OnCenter and SetCurrentBanner compare with curBanner.
            child.gameObject.transform.SetLocalPositionX(i * 700);
            
			NewsListItem listItem 	= child.GetComponent<NewsListItem>();
			listItem.SetData( i, this._bannerList[i] );
		}
	}

	private void InitEventLabel()
	{
		List<ServerEvent> evtlist = new List<ServerEvent>();
		evtlist.AddRange(Global.me.serverEventManager.GetAllServerList());
		// Only titles of displayable events whose state is not PREVIOUS reach the scrolling label.
		evtlist.RemoveAll((ServerEvent e) => !e.isDisplayable);
		evtlist.RemoveAll((ServerEvent e) => e.state == EVENT_STATE.PREVIOUS);
		List<string> evttitle = new List<string>();
		for (int i = 0; i < evtlist.Count; ++i)
		{
			evttitle.Add(evtlist[i].title);
		}
		eventLabel.SetText(evttitle);
	}
}
