/*
 * Runs a pair-matching tile board. Tiles sit in a 6 by 12 grid inside a one-cell ring that stays
 * empty, and two tiles of the same type vanish when a line of at most three straight segments
 * through empty cells can join them. NewGame builds the grid arrays and RandomMap fills them with
 * mirrored pairs. Each click passes through AddToCheck, HandleCouple and CheckIsCouple, then
 * EatCouple, MoveMap's per-level sliding, and an IsStillCouple check that reshuffles through
 * ReRollMap when no pair is left. The map, listItemByType and listItemObj arrays describe the same
 * tiles, so every move, swap or removal updates all three together. Update counts down the timer
 * and switches scoring states, while items counted in GameManager.NumItem pay for hints,
 * reshuffles, extra time and the bomb.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GameSparks.Api.Requests;
using UnityEngine;
using UnityEngine.UI;

public class BoardController : MonoBehaviour
{
	/// <summary>
	/// Assigned in Awake, so it refers to the board that woke most recently.
	/// </summary>
	public static BoardController instance;
	public InfoBarController barController;
	public HightScoreController hightScoreController;
	/// <summary>
	/// Loaded once in InitStartMap. Every value stored in map is an index into this array, and
	/// listItemByType holds one list per sprite.
	/// </summary>
	private Sprite[] itemSprites;
	public Sprite itemBg2;
	public Image bgImage;
	public Toggle btgBom;

	public GameObject[] line;
	public GameObject border1;
	public GameObject border2;
	public GameObject[] star;
	public GameObject prefabItem;
	/// <summary>
	/// Tile objects for the playable cells only, at index (R-1)*(col-2)+(C-1). Cell (1,1) is slot 0
	/// and cell (6,12) is slot 5*12+11 = 71. A slot becomes null once its tile is destroyed or
	/// slides away.
	/// </summary>
	private GameObject[] listItemObj;

	/// <summary>
	/// Sprite index per cell, or -1 when empty. NewGame sets every cell to -1 and RandomMap fills
	/// only rows 1 to row-2 and columns 1 to col-2, so the outer ring stays empty and path lines
	/// can run around the board's edge.
	/// </summary>
	private int[][] map;
	/// <summary>
	/// Scratch marks written by the WritePath methods and read by the CheckPath methods. The grid
	/// must be all false before a new search, which is why each search is followed by ResetMapBool.
	/// </summary>
	private bool[][] map_bool;
	/// <summary>
	/// Anchored UI position of each cell's centre, computed once per board in NewGame.
	/// </summary>
	private Vector2[][] map_real_pos;
	/// <summary>
	/// One shared MapPosition per cell. The listItemByType entries, click listeners and path all
	/// hold these same objects.
	/// </summary>
	private MapPosition[][] map_pos;
	/// <summary>
	/// For each sprite index, the positions of that type's live tiles. It is updated alongside map
	/// on every swap, slide and removal.
	/// </summary>
	private List<MapPosition>[] listItemByType;

	private MapPosition clickPos1;
	private MapPosition clickPos2;
	/// <summary>
	/// Turn cells of the last successful CheckPath call: path[0] lies on clickPos2's row or column
	/// and path[1] on clickPos1's. AddLine reads them.
	/// </summary>
	private MapPosition[] path;

	private float itemWidth;
	private float itemHight;
	/// <summary>
	/// How many of the 36 first-half entries RandomMap picks fully at random. InitStartMap lowers
	/// it by the level.
	/// </summary>
	private int numberItemRandom = 8;
	/// <summary>
	/// Tiles still on the board. It starts at (row-2)*(col-2) = 72 and drops by two per pair, or by
	/// a type's whole count per bomb.
	/// </summary>
	public int remainItem;
	/// <summary>
	/// Holds 0 with nothing selected, 1 after the first pick, and 2 while HandleCouple runs. Clicks
	/// during HandleCouple's wait push it past 2, and AddToCheck ignores them until HandleCouple
	/// resets it.
	/// </summary>
	private int countClick;
	/// <summary>
	/// Grid size including the empty ring, so tiles fill 6 rows by 12 columns.
	/// </summary>
	private int row = 8;
	private int col = 14;

	private float currentTime;
	private float maxTime;

	/// <summary>
	/// Counts down each frame. Once it goes below zero, one second is taken off currentTime and it
	/// is set back to 1.
	/// </summary>
	private float coolDownTime = 1f;
	/// <summary>
	/// Window in the Normal state. Three pairs eaten before it runs out switch the board to Bonus.
	/// </summary>
	private float bonusTime = 3f;
	/// <summary>
	/// Time left in the Bonus state. Each further pair eaten restores it to 1.5 seconds.
	/// </summary>
	private float coolDownBonus = 1.5f;
	private int countCoupleEated;

	/// <summary>
	/// Set the first time the timer reaches 15 seconds, so the item offer shows once per game.
	/// NewGame clears it.
	/// </summary>
	private bool outOfTime;

	public enum State
	{
		Bonus,
		Normal
	}

	private State _state;
	/// <summary>
	/// The setter calls ExitState and EnterState even when the value is unchanged, so assigning the
	/// current state still resets its counters.
	/// </summary>
	public State state
	{
		get
		{
			return _state;
		}
		set
		{
			ExitState(_state);
			_state = value;
			EnterState(_state);
		}
	}

	/// <summary>
	/// Clears countCoupleEated on entry so pairs eaten in one state do not count toward the next,
	/// and restarts the entered state's timer.
	/// </summary>
	private void EnterState(State stateEntered)
	{
		switch (stateEntered)
		{
			case State.Normal:
				countCoupleEated = 0;
				bonusTime = 3f;
				break;
			case State.Bonus:
				coolDownBonus = 1.5f;
				countCoupleEated = 0;
				break;
			default:
				break;
		}
	}
	private void ExitState(State stateExited)
	{

	}



    void Awake()
    {
        instance = this;
    }
    void Start()
    {
        InitStartMap();
    }

    /// <summary>
    /// Runs once from Start, so numberItemRandom is lowered by the level current at that moment and
    /// later NewGame calls keep that value. For example, level 3 gives 8-3 = 5, and level 8 or
    /// above gives 0. listItemByType is sized here from the sprite count, and NewGame fills its
    /// lists.
    /// </summary>
    void InitStartMap()
    {
		numberItemRandom = numberItemRandom - GameManager.instance.currentLevel;
		if(numberItemRandom<0)
		{
			numberItemRandom=0;
		}
		itemSprites = Resources.LoadAll<Sprite>("Textures/Character/CharacterPack");
		// One pixel is taken off the prefab size, so the cell centres in map_real_pos are spaced
		// one pixel closer than the tile width.
		itemWidth = prefabItem.GetComponent<RectTransform>().sizeDelta.x - 1;
		itemHight = prefabItem.GetComponent<RectTransform>().sizeDelta.y - 1;
		listItemByType = new List<MapPosition>[itemSprites.Length];
		path = new MapPosition[2];
		// The toggle only validates here; the bomb itself goes off on the next tile click in
		// AddToCheck.
		btgBom.onValueChanged.AddListener((bool value) =>
		{
			UseBom(value);
		});
		NewGame ();
    }

    void Update()
    {		
		// The countdown keeps running while play is paused, so the first unpaused frame after a
		// pause ticks at once.
		coolDownTime -= Time.deltaTime;
		if(currentTime>0 && coolDownTime<0 && !GameManager.instance.isGamePause)
		{
			coolDownTime = 1f;
			currentTime --;
			barController.UpdateTimeNumber(currentTime/maxTime);
			// At zero the game ends unless it is already over. From 15 seconds down, each tick
			// plays the warning sound, and the first such tick also shows the item offer.
			if(currentTime<=0 && !GameManager.instance.isGameOver)
			{
				ShowPopupGameOver();
				StartAdmob.current.ShowInterstitial ();
			}
			else if(currentTime<=15 && !GameManager.instance.isGamePause)
			{
				AudioManager.instance.PlayEfx("lowTime");
				if(!outOfTime)
				{
					outOfTime = true;
					PopupManager.instance.ShowPopupItem(new int[2]{1,0});
				}
			}
		}
		// In Normal, three pairs inside the 3-second window switch to Bonus; otherwise the window
		// and count restart. In Bonus, any pair eaten restores the 1.5-second timer, and when that
		// timer lapses the board returns to Normal.
		switch(state)
		{
			case State.Normal:
				if(bonusTime>0)
				{
				bonusTime-=Time.deltaTime;
					if(countCoupleEated>=3)
					{
						state = State.Bonus;
					}
				}
				else
				{
					countCoupleEated = 0;
					bonusTime = 3f;
				}
				break;
			case State.Bonus:
				if(coolDownBonus>0)
				{
					coolDownBonus-=Time.deltaTime;
					if(countCoupleEated>0)
					{
						countCoupleEated = 0;
						coolDownBonus = 1.5f;
					}
				}
				else
				{
						state = State.Normal;
				}
				break;
		}
	}

	/// <summary>
	/// Passes the score to another manager's SetScore, then sends it as a GameSparks postscore log
	/// event. The reply only produces a debug log line.
	/// </summary>
	public void PostScores(int score){
		FacebookManager.instance.SetScore(score);
		new LogEventRequest_postscore().
			Set_score(score).
				Send((response) => {
				if (response.HasErrors) {
					Debug.Log("Failed");
				} else {
					Debug.Log("Successful");
				}
			});
	}

	/// <summary>
	/// Creates the tile for a cell, places it at real_pos and wires its click to AddToCheck with
	/// this cell. NewGame replaces listItemObj with a fresh array, so the slot is null on each call
	/// from RandomMap and a new tile is instantiated.
	/// </summary>
	void AddItem(int type, Vector2 real_pos, MapPosition map_pos)
    {
        GameObject itemObj = listItemObj[(map_pos.R - 1) * (col - 2) + (map_pos.C - 1)];
		if (itemObj == null)
		{
			itemObj = Instantiate(prefabItem);
		}
		itemObj.transform.SetParent(this.gameObject.transform);
		itemObj.transform.localScale = Vector3.one;
        itemObj.GetComponent<RectTransform>().anchoredPosition = real_pos;
        itemObj.transform.GetChild(0).GetComponent<Image>().sprite = itemSprites[type];
		// Tiles whose row plus column is odd get the second background, giving a checkerboard. For
		// example, (1,2) sums to 3 and uses itemBg2.
		if((map_pos.R+map_pos.C)%2!=0)
		{
			itemObj.GetComponent<Image>().sprite = itemBg2;
		}
		itemObj.GetComponent<Image>().color = new Vector4(1f,1f,1f,0.6f);
		// Moves the tile first among the board's children, so every other child draws over it.
		itemObj.transform.SetAsFirstSibling();
        // The listener captures this cell's map_pos, so SwapItem and the MoveItem methods must
        // replace it whenever the tile changes cell.
        itemObj.GetComponent<Button>().onClick.AddListener(() =>
        {
	        AddToCheck(map_pos);
        });
		itemObj.SetActive(true);
        listItemObj[(map_pos.R - 1) * (col - 2) + (map_pos.C - 1)] = itemObj;
    }

    /// <summary>
    /// Fills the 72 playable cells with pairs. The first half of arr gets 36 types and the second
    /// half mirrors it (arr[71]=arr[0], arr[70]=arr[1], and so on), so every type occurs an even
    /// number of times. The array is then scrambled and written row by row into map, listItemByType
    /// and new tiles.
    /// </summary>
    void RandomMap()
    {
		countClick = 0;
		int[] arr = new int[remainItem];
		// Starting type for the run of consecutive types below; the run wraps to 0 after the last
		// sprite.
		int rand = UnityEngine.Random.Range(0, itemSprites.Length);

		for (int i = 0; i < remainItem / 2; i++)
		{
			// The first 36 - numberItemRandom entries cycle through types in order and the rest
			// are random. With 5 random entries, entries 0 to 30 cycle and 31 to 35 are drawn at
			// random.
			if (i < (remainItem / 2) - numberItemRandom)
			{
				arr[i] = rand;
				rand++;
				if (rand == itemSprites.Length)
				{
					rand = 0;
				}
			}
			else
			{
				arr[i] = UnityEngine.Random.Range(0, itemSprites.Length);
			}
		}
		for (int i = remainItem/2; i < remainItem; i++)
		{
			arr[i] = arr[remainItem-i-1];
		}
		
		
		// Makes 36 swaps of two random slots. A slot can be drawn twice in one swap, which leaves
		// it in place.
		for (int i = 0; i < remainItem / 2; i++)
		{
			int randPos1 = UnityEngine.Random.Range(0, remainItem);
			int randPos2 = UnityEngine.Random.Range(0, remainItem);
			int temp = arr[randPos1];
			arr[randPos1] = arr[randPos2];
			arr[randPos2] = temp;
		}
		rand = 0;
		// rand is reused as the read index into arr while cells fill in row-major order, from
		// (1,1) to (6,12).
		for (int i = 1; i < row - 1; i++)
		{
			for (int j = 1; j < col - 1; j++)
			{
				map[i][j] = arr[rand];
				listItemByType[arr[rand]].Add(map_pos[i][j]);
				AddItem(arr[rand], map_real_pos[i][j], map_pos[i][j]);
				rand++;
			}
		}
		// A fresh board with no joinable pair grants one free item, which the automatic reshuffle
		// then spends.
		if (!IsStillCouple())
		{
			GameManager.instance.NumItem++;
			ReRollMap(true);
		}
    }

	/// <summary>
	/// Reshuffles the remaining tiles at the cost of one item. With no item left, an isAuto call
	/// ends the game, while a call with isAuto false shows the item offer instead.
	/// </summary>
	public void ReRollMap(bool isAuto)
	{
		if (GameManager.instance.NumItem > 0)
		{
			GameManager.instance.NumItem--;
		}
		else
		{
			if (isAuto)
			{
				countClick = 0;
				ShowPopupGameOver();
				GameManager.instance.isGameOver = true;
				return;
			}
			countClick = 0;
			PopupManager.instance.ShowPopupItem(new int[2] { 4, 0 });
			return;
		}
		countClick = 0;
		// Clears the selection frames because tiles are about to change cells.
		RemoveBorder();
		barController.UpdateSwapNumber(GameManager.instance.NumItem);
		AudioManager.instance.PlayEfx("swap");
		List<MapPosition> list = new List<MapPosition>();
		for (int i = 1; i < row - 1; i++)
		{
			for (int j = 1; j < col - 1; j++)
			{
				if (map[i][j] != -1)
				{
					list.Add(map_pos[i][j]);
				}
			}
		}
		int length = list.Count;

		// With more than four tiles, random disjoint pairs are drawn and swapped until the list is
		// used up; for 10 tiles that is 5 swaps. With four or fewer, only the first two listed
		// tiles trade places.
		if (length > 4)
		{
			for (int i = 0; i < length / 2; i++)
			{
				int pos1 = UnityEngine.Random.Range(0, list.Count);
				MapPosition mapPos1 = list[pos1];
				list.RemoveAt(pos1);
				int pos2 = UnityEngine.Random.Range(0, list.Count);
				MapPosition mapPos2 = list[pos2];
				list.RemoveAt(pos2);
				SwapItem(mapPos1, mapPos2);
			}
		}
		else
		{
			SwapItem(list[0], list[1]);
		}
		// If no pair can be joined after the shuffle, it recurses, spending another item or ending
		// the game once items run out.
		if (!IsStillCouple())
		{
			ReRollMap(true);
		}
	}

	/// <summary>
	/// Exchanges two tiles' cells: their screen positions, listItemObj slots, click targets,
	/// listItemByType entries and map values all trade places.
	/// </summary>
	private void SwapItem(MapPosition pos1, MapPosition pos2)
	{
		GameObject item1 = listItemObj[(pos1.R - 1) * (col - 2) + (pos1.C - 1)];
		item1.GetComponent<RectTransform>().anchoredPosition = map_real_pos[pos2.R][pos2.C];
		GameObject item2 = listItemObj[(pos2.R - 1) * (col - 2) + (pos2.C - 1)];
		item2.GetComponent<RectTransform>().anchoredPosition = map_real_pos[pos1.R][pos1.C];
        listItemObj[(pos1.R - 1) * (col - 2) + (pos1.C - 1)] = item2;
		listItemObj[(pos2.R - 1) * (col - 2) + (pos2.C - 1)] = item1;
		// The old listeners pointed at the tile's former cell, so they are cleared before the new
		// target is added.
		item1.GetComponent<Button>().onClick.RemoveAllListeners();
		item1.GetComponent<Button>().onClick.AddListener(() =>
		{
			AddToCheck(pos2);
		});
		item2.GetComponent<Button>().onClick.RemoveAllListeners();
		item2.GetComponent<Button>().onClick.AddListener(() =>
		{
			AddToCheck(pos1);
		});
		// These four lines read map before its values are swapped below. Swapping map first would
		// file each position under the wrong type.
		listItemByType[map[pos1.R][pos1.C]].Remove(map_pos[pos1.R][pos1.C]);
		listItemByType[map[pos2.R][pos2.C]].Remove(map_pos[pos2.R][pos2.C]);
		listItemByType[map[pos1.R][pos1.C]].Add(map_pos[pos2.R][pos2.C]);
		listItemByType[map[pos2.R][pos2.C]].Add(map_pos[pos1.R][pos1.C]);
		int item = map[pos1.R][pos1.C];
		map[pos1.R][pos1.C] = map[pos2.R][pos2.C];
		map[pos2.R][pos2.C] = item;
	}

    /// <summary>
    /// Starts a level. It resets counters and flags, empties listItemByType and allocates the grid
    /// arrays with every cell at -1, then fills the board through RandomMap. isGameOver is cleared
    /// before ResetTime, so that call does not start the Continue coroutine.
    /// </summary>
    public void NewGame()
	{
		barController.SetLevelNumber();
		barController.UpdateSwapNumber(GameManager.instance.NumItem);
		remainItem = (row - 2) * (col - 2);
		barController.UpdateRemainItem(1, 1);
		bgImage.sprite = Resources.Load<Sprite>("Backgrounds/bg" + GameManager.instance.currentLevel);
		AudioManager.instance.PlayEfx("newGame");
		GameManager.instance.isGamePause = false;
		GameManager.instance.isGameOver = false;
		countClick = 0;
		state = State.Normal;
		outOfTime = false;
		for(int i=0;i< itemSprites.Length;i++)
		{
			listItemByType[i] = new List<MapPosition>();
		}
		listItemObj = new GameObject[remainItem];
		ResetTime ();
        map = new int[row][];
		map_bool = new bool[row][];
		map_pos = new MapPosition[row][];
		map_real_pos = new Vector2[row][];
        for (int i = 0; i < row; i++)
        {
            map[i] = new int[col];
			map_bool[i] = new bool[col];
			map_pos[i] = new MapPosition[col];
			map_real_pos[i] = new Vector2[col];
            for (int j = 0; j < col; j++)
            {
                map[i][j] = -1;
				map_bool[i][j] = false;
				map_pos[i][j] = new MapPosition(i, j);
				// Cell centres are x = j*itemWidth - itemWidth/2 and y = -i*itemHight +
				// itemHight/2, so rows run downward. With a 50-unit width, column 0 sits at -25
				// and column 1 at 25.
				map_real_pos[i][j] = new Vector2(j * itemWidth - itemWidth / 2, -1 * i * itemHight + itemHight / 2);
            }
        }
        RandomMap();
	}

	/// <summary>
	/// Clears the marks left by a search; CheckIsCouple does not clear them itself.
	/// </summary>
	private void ResetMapBool()
	{
		for (int i = 0; i < row; i++)
		{
			for (int j = 0; j < col; j++)
			{
				map_bool[i][j] = false;
			}
		}
	}

	/// <summary>
	/// Handles the second click. Picking the same cell twice just deselects. Otherwise the second
	/// frame is shown, and if the tiles join, the connecting line shows for 0.15 s before the pair
	/// is removed, the board slides and a stuck board is reshuffled. A failed match leaves both
	/// frames up for 0.15 s.
	/// </summary>
	IEnumerator HandleCouple()
	{
		if (clickPos2 != clickPos1)
		{
			AddBorder(2);
			if (CheckIsCouple(clickPos1, clickPos2))
			{
				// The marks are cleared right away, since path already holds the turn cells the
				// line needs.
				ResetMapBool();
				AddLine();
				yield return new WaitForSeconds(0.15f);
				// The frames are moved back under the board before EatCouple destroys the tiles
				// they are parented to.
				RemoveBorder();
				RemoveLine();
				EatCouple(clickPos1, clickPos2);
				MoveMap();
				// With two or fewer tiles left, no reshuffle is attempted.
				if (!IsStillCouple() && remainItem>2)
				{
					ReRollMap(true);
				}
			}
			else
			{
				ResetMapBool();
				AudioManager.instance.PlayEfx2("badChose");
				yield return new WaitForSeconds(0.15f);
				RemoveBorder();
			}
		}
		else
		{
			AudioManager.instance.PlayEfx2("itemClick");
			RemoveBorder();
		}
		countClick = 0;
		yield return null;
	}
	
	/// <summary>
	/// Scores 100 in Normal and 200 in Bonus, removes both tiles, and shows the win popup when the
	/// board empties with time left. The count it raises drives the state changes in Update.
	/// </summary>
	void EatCouple(MapPosition pos1, MapPosition pos2)
	{
		countCoupleEated++;
		if(state == State.Normal)
		{
			GameManager.instance.score+=100;
			AudioManager.instance.PlayEfx2("goodChose");
		}
		else
		{
			GameManager.instance.score+=200;
			AudioManager.instance.PlayEfx2("combo");
		}
		DestroyItem(pos1);
		DestroyItem(pos2);
		remainItem -= 2;
		barController.UpdateRemainItem(remainItem, (row - 2) * (col - 2));
		if (remainItem == 0 && currentTime>0)
		{
			ShowPopupWin();
		}
		
	}

	/// <summary>
	/// Destroys the tile and clears its listItemObj slot, its listItemByType entry and its map
	/// cell. An already empty cell is left alone, so a second call on the same cell does nothing.
	/// </summary>
	void DestroyItem(MapPosition pos)
	{
		if (map[pos.R][pos.C] != -1)
		{
			DestroyObject(listItemObj[(pos.R - 1) * (col - 2) + (pos.C - 1)]);
			listItemObj[(pos.R - 1) * (col - 2) + (pos.C - 1)] = null;
			listItemByType[map[pos.R][pos.C]].Remove(pos);
			map[pos.R][pos.C] = -1;
		}
	}
	/// <summary>
	/// Clears every playable cell. The tile objects go, but the grid arrays stay allocated.
	/// </summary>
	public void DestroyAllItem()
	{
		for (int i = 1; i < row - 1; i++)
		{
			for (int j = 1; j < col - 1; j++)
			{
				DestroyItem(map_pos[i][j]);
			}
		}
	}
	/// <summary>
	/// Draws the connection from clickPos2 back to clickPos1. It draws one segment when path[0] is
	/// clickPos1, two segments with a star at path[0] when path[1] is clickPos1, and otherwise
	/// three segments with stars at both turns. It expects path from the CheckIsCouple call just
	/// made.
	/// </summary>
	void AddLine()
	{
		DrawLine(0, path[0], clickPos2);
		if (path[0] != clickPos1)
		{
			if (path[1] == clickPos1)
			{
				DrawLine(1, path[1], path[0]);
				DrawStar(0, path[0]);
			}
			else
			{
				DrawLine(1, path[1], path[0]);
				DrawLine(2, clickPos1, path[1]);
				DrawStar(0, path[0]);
				DrawStar(1, path[1]);
			}
		}
	}
	/// <summary>
	/// Places one of the three line objects between two cells on a shared row or column, anchored
	/// at the cell with the smaller column or row.
	/// </summary>
	void DrawLine(int lineNumber, MapPosition pos1, MapPosition pos2)
	{
		RectTransform rect = line[lineNumber].GetComponent<RectTransform>();
		if (pos1.R == pos2.R)
		{
			if (pos1.C < pos2.C)
			{
				rect.anchoredPosition = map_real_pos[pos1.R][pos1.C];
			}
			else
			{
				rect.anchoredPosition = map_real_pos[pos2.R][pos2.C];
			}
			rect.localRotation = Quaternion.Euler(0, 0, 0);
			// Stretches the line across the cells between its ends. From column 2 to 5, the x
			// scale is 3*itemWidth divided by the line's own width.
			rect.localScale = new Vector3(Mathf.Abs(pos1.C - pos2.C) * itemWidth / rect.sizeDelta.x, 1, 1);

		}
		else
		{
			if (pos1.R < pos2.R)
			{
				rect.anchoredPosition = map_real_pos[pos1.R][pos1.C];
			}
			else
			{
				rect.anchoredPosition = map_real_pos[pos2.R][pos2.C];
			}
			// A -90 degree turn points the line's x axis down the screen, toward higher rows,
			// where map_real_pos y values decrease.
			rect.localRotation = Quaternion.Euler(0, 0, -90);
			rect.localScale = new Vector3(Mathf.Abs(pos1.R - pos2.R) * itemHight / rect.sizeDelta.x, 1, 1);

		}
		line[lineNumber].SetActive(true);
	}

	void RemoveLine()
	{
		RemoveStar();
		for (int i = 0; i < 3; i++)
		{
			line[i].SetActive(false);
		}
	}
	void DrawStar(int number, MapPosition pos)
	{
		star[number].SetActive(true);
		star[number].GetComponent<RectTransform>().anchoredPosition = map_real_pos[pos.R][pos.C];
	}
	void RemoveStar()
	{
		star[0].SetActive(false);
		star[1].SetActive(false);
	}

	/// <summary>
	/// Parents a selection frame to the chosen tile and centres it, so the frame follows the tile.
	/// Passing 1 frames clickPos1 and passing 2 frames clickPos2.
	/// </summary>
	void AddBorder(int click)
	{
		if (click == 1)
		{
			border1.transform.SetParent(listItemObj[(clickPos1.R - 1) * (col - 2) + (clickPos1.C - 1)].transform);
			border1.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			border1.transform.localScale = Vector3.one;
			border1.SetActive(true);
		}
		else if (click == 2)
		{
			border2.transform.SetParent(listItemObj[(clickPos2.R - 1) * (col - 2) + (clickPos2.C - 1)].transform);
			border2.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
			border2.transform.localScale = Vector3.one;
			border2.SetActive(true);
		}
	}
	/// <summary>
	/// Returns both frames to the board before hiding them, so they are not destroyed along with a
	/// tile.
	/// </summary>
	void RemoveBorder()
	{
		border1.transform.SetParent(this.gameObject.transform);
		border1.SetActive(false);
		border2.transform.SetParent(this.gameObject.transform);
		border2.SetActive(false);
	}

	void RemoveBorder(int click)
	{
		if (click == 1)
		{
			border1.transform.parent = this.gameObject.transform;
			border1.SetActive(false);
		}
		else if (click == 2)
		{
			border2.transform.SetParent(this.gameObject.transform);
			border2.SetActive(false);
		}
	}

	/// <summary>
	/// Click entry point for every tile. In bomb mode it clears all tiles of the clicked type,
	/// slides the board and reshuffles if stuck. Otherwise the first click stores and frames
	/// clickPos1, and the second stores clickPos2 and starts HandleCouple.
	/// </summary>
	void AddToCheck(MapPosition pos)
	{
		// Bomb mode turns off, with the item offer, if its item went on a hint or shuffle since.
		UseBom(btgBom.isOn);
		if (btgBom.isOn)
		{
			HandleUseBom(pos);
			MoveMap();
			RemoveBorder();
			countClick = 0;
			if (!IsStillCouple()&&remainItem>2)
			{
				ReRollMap(true);
			}
			return;
		}
		countClick += 1;
		if (countClick == 1)
		{
			AudioManager.instance.PlayEfx2("itemClick");
			clickPos1 = pos;
			AddBorder(1);
			RemoveBorder(2);
		}
		else if (countClick == 2)
		{
			clickPos2 = pos;
			StartCoroutine(HandleCouple());
		}
	}

	/// <summary>
	/// Tests whether two tiles of the same type connect with at most two turns through empty cells.
	/// The Write calls mark every cell reachable from pos1 by one or two straight legs, turning
	/// toward pos2's side. Each CheckPath call then walks straight from pos2 and succeeds if it
	/// reaches a mark before a tile, leaving the turn cells in path. The marks are left for the
	/// caller to clear.
	/// </summary>
	bool CheckIsCouple(MapPosition pos1, MapPosition pos2)
	{
		if (map[pos1.R][pos1.C] == map[pos2.R][pos2.C])
		{
			// pos1 itself is marked, so a straight walk from pos2 that reaches it counts as a
			// direct line.
			WritePathUp(pos1, pos2);
			WritePathDown(pos1, pos2);
			WritePathLeft(pos1, pos2);
			WritePathRight(pos1, pos2);
			List<string> list = new List<string> { "up", "down", "left", "right" };
			// Directions are tried in a fixed order: along the shared row or column first, then
			// the directions pointing from pos2 toward pos1, then whatever is left. Each tried
			// direction is removed from the list, so no direction is walked twice.
			if (pos1.R == pos2.R)
			{
				list.Remove("right");
				if (CheckPathRight(pos2))
				{
					return true;
				}
				list.Remove("left");
				if (CheckPathLeft(pos2))
				{
					return true;
				}
			}
			else if (pos1.C == pos2.C)
			{
				// Example: take pos1 (2,3) and pos2 (5,3) with (3,3) and (4,3) empty.
				// CheckPathDown meets no mark below row 5. CheckPathUp then meets a mark at row 4
				// and slides to row 2, so path[0] = path[1] = pos1 and a single straight line is
				// drawn.
				list.Remove("down");
				if (CheckPathDown(pos2))
				{
					return true;
				}
				list.Remove("up");
				if (CheckPathUp(pos2))
				{
					return true;
				}
			}
			if (pos1.C > pos2.C)
			{
				if (list.Exists(value => value == "right"))
				{
					list.Remove("right");
					if (CheckPathRight(pos2))
					{
						return true;
					}
				}
			}
			if (pos1.C < pos2.C)
			{
				if (list.Exists(value => value == "left"))
				{
					list.Remove("left");
					if (CheckPathLeft(pos2))
					{
						return true;
					}
				}
			}
			if (pos1.R > pos2.R)
			{
				if (list.Exists(value => value == "down"))
				{
					list.Remove("down");
					if (CheckPathDown(pos2))
					{
						return true;
					}
				}
			}
			if (pos1.R < pos2.R)
			{
				if (list.Exists(value => value == "up"))
				{
					list.Remove("up");
					if (CheckPathUp(pos2))
					{
						return true;
					}
				}
			}

			// Falls back to the directions not yet tried, in list order: up, down, left, right.
			for (int i = 0; i < list.Count; i++)
			{
				if (list[i] == "up")
				{
					if (CheckPathUp(pos2))
					{
						return true;
					}
				}
				else if (list[i] == "down")
				{
					if (CheckPathDown(pos2))
					{
						return true;
					}
				}
				else if (list[i] == "left")
				{
					if (CheckPathLeft(pos2))
					{
						return true;
					}
				}
				else if (list[i] == "right")
				{
					if (CheckPathRight(pos2))
					{
						return true;
					}
				}
			}
		}
		return false;
	}


	/// <summary>
	/// Gives a hint for one item. It searches type by type for a joinable pair and frames the two
	/// tiles that FindCoupleFromList left in clickPos1 and clickPos2. countClick is reset, so the
	/// next click starts a new selection rather than completing the hinted pair.
	/// </summary>
	public void FindCouple()
	{
		if (GameManager.instance.NumItem > 0)
		{
			GameManager.instance.NumItem--;
			barController.UpdateSwapNumber(GameManager.instance.NumItem);
		}
		else
		{
			PopupManager.instance.ShowPopupItem(new int[2] { 5, 0 });
			return;
		}
		AudioManager.instance.PlayEfx("find");
		// The item is already spent by the time this early return happens.
		if (remainItem < 2)
		{
			return;
		}
		for (int i = 0; i < listItemByType.Length; i++)
		{
			if (FindCoupleFromList(listItemByType[i]))
			{
				break;
			}
		}
		ResetMapBool();
		countClick = 0;
		AddBorder(1);
		AddBorder(2);
	}

	/// <summary>
	/// Returns true when any type has a joinable pair. It works through FindCoupleFromList, so
	/// clickPos1, clickPos2 and path are overwritten, and the marks are cleared afterwards.
	/// </summary>
	bool IsStillCouple()
	{
		for (int i = 0; i < listItemByType.Length; i++)
		{
			if (FindCoupleFromList(listItemByType[i]))
			{
				ResetMapBool();
				return true;
			}
		}
		ResetMapBool();
		return false;
	}

	/// <summary>
	/// Tries each listed position in turn as clickPos1 and checks the positions after it with all
	/// four CheckPath walks. It returns true with clickPos1 and clickPos2 set to the first joinable
	/// pair. With 4 positions, at most 3+2+1 = 6 pairs are tested.
	/// </summary>
	bool FindCoupleFromList(List<MapPosition> listPos)
	{
		// Works on a copy, so removing the head does not alter listItemByType.
		List<MapPosition> listClonePos = new List<MapPosition>();
		listClonePos.AddRange(listPos);
		while (listClonePos.Count > 1)
		{
			clickPos1 = listClonePos[0];
			listClonePos.RemoveAt(0);
			// Marks from the previous head are cleared before marking from the new one.
			ResetMapBool();
			// The Full variants turn both ways from every cell, since no target side is known
			// here.
			WritePathUpFull(clickPos1);
			WritePathDownFull(clickPos1);
			WritePathLeftFull(clickPos1);
			WritePathRightFull(clickPos1);
			for (int i = 0; i < listClonePos.Count; i++)
			{
				if (CheckPathUp(listClonePos[i]) || CheckPathDown(listClonePos[i]) || CheckPathRight(listClonePos[i]) || CheckPathLeft(listClonePos[i]))
				{
					clickPos2 = listClonePos[i];
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Spends one item to refill the timer; with no items it shows the item offer instead.
	/// </summary>
	public void AddTime()
	{
		if(GameManager.instance.NumItem>0)
		{
			ResetTime();
			GameManager.instance.NumItem--;
			barController.UpdateSwapNumber(GameManager.instance.NumItem);
		}
		else
		{
			PopupManager.instance.ShowPopupItem(new int[2]{1,1});
		}
	}

	/// <summary>
	/// When the game is over, ResetTime starts Continue, and Unity runs it up to its first yield
	/// before returning. Continue's item top-up and stuck check therefore happen before this
	/// reshuffle.
	/// </summary>
	public void ContinueAndSwap()
	{
		ResetTime();
		ReRollMap(true);
	}

	/// <summary>
	/// Refills the timer to timeNumber minus twice the level; if timeNumber were 200, level 5 would
	/// get 190 seconds. When called after game over, it also resumes play through Continue.
	/// </summary>
	public void ResetTime()
	{
		maxTime = GameManager.instance.timeNumber - GameManager.instance.currentLevel*2;
		currentTime = maxTime;
		barController.UpdateTimeNumber(1f);
		GameManager.instance.isGamePause = false;
		if(GameManager.instance.isGameOver)
		{
			StartCoroutine(Continue());
		}
	}

	/// <summary>
	/// Resumes a finished game. It makes sure at least one item is held so an automatic reshuffle
	/// can run, closes the high-score panel if its parent is shown, reshuffles a stuck board and
	/// clears isGameOver.
	/// </summary>
	IEnumerator Continue()
	{
		if(GameManager.instance.NumItem<1)
		{
			GameManager.instance.NumItem=1;
			barController.UpdateSwapNumber(GameManager.instance.NumItem);
		}
		if(hightScoreController.transform.parent.gameObject.activeSelf)
		{
			hightScoreController.Close();
		}
		if (!IsStillCouple())
		{
			ReRollMap(true);
		}
		GameManager.instance.isGameOver = false;
		yield return null;
	}

	/// <summary>
	/// Switching the toggle on with no items switches it back off and shows the item offer.
	/// Switching it off fires this handler again with false, which does nothing.
	/// </summary>
	public void UseBom(bool value)
	{
		if (value && GameManager.instance.NumItem <= 0)
		{
			btgBom.isOn = false;
			PopupManager.instance.ShowPopupItem(new int[2] { 3, 0 });
		}
	}

	void HandleUseBom(MapPosition pos)
	{
		GameManager.instance.NumItem--;
		barController.UpdateSwapNumber(GameManager.instance.NumItem);
		AudioManager.instance.PlayEfx("bom");
		btgBom.isOn = false;
		List<MapPosition> listPos = new List<MapPosition>();
		// The list is copied because DestroyItem removes entries from listItemByType while the
		// loop runs.
		listPos.AddRange(listItemByType[map[pos.R][pos.C]]);
		for (int i = 0; i < listPos.Count; i++)
		{
			DestroyItem(listPos[i]);
		}
		// For example, bombing a type with 4 tiles left drops remainItem by 4.
		remainItem -= listPos.Count;
		barController.UpdateRemainItem(remainItem, (row - 2) * (col - 2));
		if (remainItem == 0 && currentTime>0)
		{
			ShowPopupWin();
		}
	}

	/// <summary>
	/// Grants one item when fewer than 3 are held, then starts a new board and closes the
	/// leaderboard popup.
	/// </summary>
	public void NextLevel()
	{
		if(GameManager.instance.NumItem<3)
		{
			GameManager.instance.NumItem++;
			barController.UpdateSwapNumber(GameManager.instance.NumItem);
		}
		NewGame();
		PopupManager.instance.ClosePopupLeaderboard();
	}

	/// <summary>
	/// Pauses play, stores and posts a new best score, and shows the next-level popup or, at level
	/// 12 and above, the final popup. Below level 12 it either unlocks the next level or, if that
	/// level is already unlocked, advances currentLevel.
	/// </summary>
	void ShowPopupWin()
	{
		AudioManager.instance.PlayEfx("winGame");
		GameManager.instance.isGamePause = true;
		GameManager.instance.isGameOver = false;
		// The best score is kept in PlayerPrefs under "score" and is only replaced when beaten.
		int bestScore = PlayerPrefs.GetInt("score");
		if (GameManager.instance.score > bestScore)
		{
			PlayerPrefs.SetInt("score", GameManager.instance.score);
			PostScores(GameManager.instance.score);
		}
		if (GameManager.instance.currentLevel < 12)
		{
			PopupManager.instance.ShowLeaderboad("nextlevel");
		}
		else
		{
			PopupManager.instance.ShowLeaderboad("win");
		}
		if (GameManager.instance.currentLevel < 12)
		{
			if (GameManager.instance.levelUnlock[GameManager.instance.currentLevel + 1].unlock == false)
			{
				GameManager.instance.UnlockLevel(GameManager.instance.currentLevel + 1);
			}
			else
			{
				GameManager.instance.currentLevel++;
			}
		}
		StartAdmob.current.ShowInterstitial();
	}
	/// <summary>
	/// Marks the game over and paused, which stops the Update countdown. It then saves and posts a
	/// new best score and shows the game-over popup.
	/// </summary>
	public void ShowPopupGameOver()
	{
		GameManager.instance.isGameOver = true;
		GameManager.instance.isGamePause = true;
		AudioManager.instance.PlayEfx("gameOver");
		int bestScore = PlayerPrefs.GetInt("score");
		if (GameManager.instance.score > bestScore)
		{
			PlayerPrefs.SetInt("score", GameManager.instance.score);
			PostScores(GameManager.instance.score);
		}
		PopupManager.instance.ShowLeaderboad("gameover");
		StartAdmob.current.ShowInterstitial();
	}

	void _SetScore()
	{
	}	

	/// <summary>
	/// After each removal, slides tiles by level. Level 2 moves them down, 3 up, 4 right and 5
	/// left. Level 6 moves them out to the left and right edges, 7 out to the top and bottom, and 8
	/// and 9 in toward the centre column or row. Levels 10 to 12 move different halves or quarters
	/// in different directions, and below level 2 nothing moves.
	/// </summary>
	void MoveMap()
	{
		if(GameManager.instance.currentLevel<2)
		{
			return;
		}
		if(GameManager.instance.currentLevel==2)
		{
			// Each loop starts from the side tiles move toward, so nearer tiles settle first and
			// the ones behind stack against them.
			for (int i = row-1; i >= 0; i--)
			{
				for (int j = 0; j < col; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemDown(map_pos[i][j], false);
					}
				}
			}
		}	
		else if(GameManager.instance.currentLevel==3)
		{
			for (int i = 0; i < row; i++)
			{
				for (int j = 0; j < col; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemUp(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 4)
		{
			for (int i = 0; i < row; i++)
			{
				for (int j = col-1; j >=0; j--)
				{
					if (map[i][j] != -1)
					{
						MoveItemRight(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 5)
		{
			for (int i = 0; i < row; i++)
			{
				for (int j = 0; j < col; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemLeft(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 6)
		{
			for (int i = 0; i < row; i++)
			{
				for (int j = 0; j < col/2; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemLeft(map_pos[i][j], false);
					}
				}
				for (int j = col-1; j >=col/2; j--)
				{
					if (map[i][j] != -1)
					{
						MoveItemRight(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 7)
		{
			for (int j = 0; j < col; j++)
			{
				for (int i = 0; i < row/2; i++)
				{
					if (map[i][j] != -1)
					{
						MoveItemUp(map_pos[i][j], false);
					}
				}
				for (int i = row-1; i >=row/2; i--)
				{
					if (map[i][j] != -1)
					{
						MoveItemDown(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 8)
		{
			// Centre modes stop at the middle: with col 14, the left half packs against column 6
			// and the right half against column 7.
			for (int i = 0; i < row; i++)
			{
				for (int j = col/2-1; j >=0; j--)
				{
					if (map[i][j] != -1)
					{
						MoveItemRight(map_pos[i][j], true);
					}
				}
				for (int j = col / 2; j < col; j++)
				{
					if (map[i][j] != -1) 
					{
						MoveItemLeft(map_pos[i][j], true);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 9)
		{
			for (int j = 0; j < col; j++)
			{
				for (int i = row/2-1; i >= 0; i--)
				{
					if (map[i][j] != -1)
					{
						MoveItemDown(map_pos[i][j], true);
					}
				}
				for (int i = row / 2; i < row; i++)
				{
					if (map[i][j] != -1)
					{
						MoveItemUp(map_pos[i][j], true);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 10)
		{
			for (int j = col-1; j >= 0; j--)
			{
				for (int i = 0; i < row / 2; i++)
				{
					if (map[i][j] != -1)
					{
						MoveItemRight(map_pos[i][j], false);
					}
				}
			}
			for (int j = 0; j < col; j++)
			{
				for (int i = row / 2; i < row; i++)
				{
					if (map[i][j] != -1)
					{
						MoveItemLeft(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 11)
		{
			for (int i = row-1; i >=0 ; i--)
			{
				for (int j = 0; j < col / 2; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemDown(map_pos[i][j], false);
					}
				}
			}
			for (int i = 0; i < row; i++)
			{
				for (int j = col / 2; j < col; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemUp(map_pos[i][j], false);
					}
				}
			}
		}
		else if (GameManager.instance.currentLevel == 12)
		{
			for (int i = row/2-1; i >= 0; i--)
			{
				for (int j = 0; j < col / 2; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemDown(map_pos[i][j], true);
					}
				}
				for (int j = col / 2; j < col; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemLeft(map_pos[i][j], true);
					}
				}
			}
			for (int i = row/2; i < row; i++)
			{
				for (int j = col/2; j >=0 ; j--)
				{
					if (map[i][j] != -1)
					{
						MoveItemRight(map_pos[i][j], true);
					}
				}
				for (int j = col / 2; j < col; j++)
				{
					if (map[i][j] != -1)
					{
						MoveItemUp(map_pos[i][j], true);
					}
				}
			}
		}
	}

	/// <summary>
	/// Slides one tile right to the farthest empty cell before the limit, which is column col-2
	/// (12) normally or column col/2-1 (6) toward the centre. A moved tile then has its position,
	/// slot, click target, type list and map cell updated. listItemByType must read map before the
	/// old cell is set to -1.
	/// </summary>
	void MoveItemRight(MapPosition currentPos, bool isGotoCenter)
	{
		int pos = currentPos.C;
		if (isGotoCenter)
		{
			while (pos + 1 < col/2 && map[currentPos.R][pos+1]==-1)
			{
				pos++;
			}
		}
		else
		{
			while (pos + 1 < col - 1 && map[currentPos.R][pos+1]==-1)
			{
				pos++;
			}
		}
		if (pos != currentPos.C)
		{
			GameObject item1 = listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)];
			item1.GetComponent<RectTransform>().anchoredPosition = map_real_pos[currentPos.R][pos];
			listItemObj[(currentPos.R - 1) * (col - 2) + (pos - 1)] = item1;
			listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)] = null;
			item1.GetComponent<Button>().onClick.RemoveAllListeners();
			// The lambda captures pos after the scan has finished, so the click reports the
			// destination cell.
			item1.GetComponent<Button>().onClick.AddListener(() =>
			{
				AddToCheck(map_pos[currentPos.R][pos]);
			});
			listItemByType[map[currentPos.R][currentPos.C]].Remove(map_pos[currentPos.R][currentPos.C]);
			listItemByType[map[currentPos.R][currentPos.C]].Add(map_pos[currentPos.R][pos]);
			map[currentPos.R][pos] = map[currentPos.R][currentPos.C];
			map[currentPos.R][currentPos.C] = -1;
		}
	}
	/// <summary>
	/// Slides left, stopping at column 1, or at column col/2 (7) when moving toward the centre.
	/// </summary>
	void MoveItemLeft(MapPosition currentPos, bool isGotoCenter)
	{
		
		int pos = currentPos.C;
		if (isGotoCenter)
		{
			while (pos - 1 >= col/2 && map[currentPos.R][pos - 1] == -1)
			{
				pos--;
			}
		}
		else
		{
			while (pos - 1 >=1 && map[currentPos.R][pos - 1] == -1)
			{
				pos--;
			}
		}

		if (pos != currentPos.C)
		{
			GameObject item1 = listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)];
			item1.GetComponent<RectTransform>().anchoredPosition = map_real_pos[currentPos.R][pos];
			listItemObj[(currentPos.R - 1) * (col - 2) + (pos - 1)] = item1;
			listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)] = null;
			item1.GetComponent<Button>().onClick.RemoveAllListeners();
			item1.GetComponent<Button>().onClick.AddListener(() =>
			{
				AddToCheck(map_pos[currentPos.R][pos]);
			});
			listItemByType[map[currentPos.R][currentPos.C]].Remove(map_pos[currentPos.R][currentPos.C]);
			listItemByType[map[currentPos.R][currentPos.C]].Add(map_pos[currentPos.R][pos]);
			map[currentPos.R][pos] = map[currentPos.R][currentPos.C];
			map[currentPos.R][currentPos.C] = -1;
		}
	}
	/// <summary>
	/// Slides up, stopping at row 1, or at row row/2 (4) when moving toward the centre.
	/// </summary>
	void MoveItemUp(MapPosition currentPos, bool isGotoCenter)
	{
		int pos = currentPos.R;
		if (isGotoCenter)
		{
			while (pos - 1 >= row/2 && map[pos-1][currentPos.C] == -1)
			{
				pos--;
			}
		}
		else
		{
			while (pos - 1 >=1 && map[pos-1][currentPos.C] == -1)
			{
				pos--;
			}
		}
		if (pos != currentPos.R)
		{
			GameObject item1 = listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)];
			item1.GetComponent<RectTransform>().anchoredPosition = map_real_pos[pos][currentPos.C];
			listItemObj[(pos - 1) * (col - 2) + (currentPos.C - 1)] = item1;
			listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)] = null;
			item1.GetComponent<Button>().onClick.RemoveAllListeners();
			item1.GetComponent<Button>().onClick.AddListener(() =>
			{
				AddToCheck(map_pos[pos][currentPos.C]);
			});
			listItemByType[map[currentPos.R][currentPos.C]].Remove(map_pos[currentPos.R][currentPos.C]);
			listItemByType[map[currentPos.R][currentPos.C]].Add(map_pos[pos][currentPos.C]);
			map[pos][currentPos.C] = map[currentPos.R][currentPos.C];
			map[currentPos.R][currentPos.C] = -1;
		}
	}
	/// <summary>
	/// Slides down, stopping at row row-2 (6), or at row row/2-1 (3) when moving toward the centre.
	/// </summary>
	void MoveItemDown(MapPosition currentPos, bool isGotoCenter)
	{
		int pos = currentPos.R;
		if (isGotoCenter)
		{
			while (pos + 1 < row/2 && map[pos+1][currentPos.C] == -1)
			{
				pos++;
			}
		}
		else
		{
			while (pos + 1 < row-1 && map[pos+1][currentPos.C] == -1)
			{
				pos++;
			}
		}
		if (pos != currentPos.R)
		{
			GameObject item1 = listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)];
			item1.GetComponent<RectTransform>().anchoredPosition = map_real_pos[pos][currentPos.C];
			listItemObj[(pos - 1) * (col - 2) + (currentPos.C - 1)] = item1;
			listItemObj[(currentPos.R - 1) * (col - 2) + (currentPos.C - 1)] = null;
			item1.GetComponent<Button>().onClick.RemoveAllListeners();
			item1.GetComponent<Button>().onClick.AddListener(() =>
			{
				AddToCheck(map_pos[pos][currentPos.C]);
			});
			listItemByType[map[currentPos.R][currentPos.C]].Remove(map_pos[currentPos.R][currentPos.C]);
			listItemByType[map[currentPos.R][currentPos.C]].Add(map_pos[pos][currentPos.C]);
			map[pos][currentPos.C] = map[currentPos.R][currentPos.C];
			map[currentPos.R][currentPos.C] = -1;

		}
	}

	/// <summary>
	/// Second-leg marker: marks the empty cells above pos1, but not pos1 itself, and stops at the
	/// first tile. Row 0 always stays empty, so a leg can reach the outer ring.
	/// </summary>
	public void WritePathUp(MapPosition pos1)
	{
		if (pos1.R - 1 >= 0)
		{
			for (int i = pos1.R - 1; i >= 0; i--)
			{
				if (map[i][pos1.C] != -1)
				{
					break;
				}
				map_bool[i][pos1.C] = true;
			}
		}
	}

	/// <summary>
	/// First-leg marker for CheckIsCouple: marks pos1 and each empty cell above it. From each such
	/// cell it runs a second leg toward pos2's side: right when pos2 is in a higher column, left
	/// otherwise.
	/// </summary>
	public void WritePathUp(MapPosition pos1, MapPosition pos2)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.R - 1 >= 0)
		{
			for (int i = pos1.R - 1; i >= 0; i--)
			{
				if (map[i][pos1.C] != -1)
				{
					break;
				}
				map_bool[i][pos1.C] = true;
				if (pos1.C < pos2.C)
				{
					WritePathRight(map_pos[i][pos1.C]);
				}
				else
				{
					WritePathLeft(map_pos[i][pos1.C]);
				}
			}
		}
	}

	/// <summary>
	/// Like the two-argument form, but the second leg runs both left and right, since any partner
	/// counts in FindCoupleFromList.
	/// </summary>
	public void WritePathUpFull(MapPosition pos1)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.R - 1 >= 0)
		{
			for (int i = pos1.R - 1; i >= 0; i--)
			{
				if (map[i][pos1.C] != -1)
				{
					break;
				}
				map_bool[i][pos1.C] = true;
				WritePathRight(map_pos[i][pos1.C]);
				WritePathLeft(map_pos[i][pos1.C]);
			}
		}
	}


	public void WritePathDown(MapPosition pos1)
	{
		if (pos1.R + 1 < row)
		{
			for (int i = pos1.R + 1; i < row; i++)
			{
				if (map[i][pos1.C] != -1)
				{
					break;
				}
				map_bool[i][pos1.C] = true;
			}
		}
	}
	/// <summary>
	/// First leg downward; the second leg turns the same way as in the upward version.
	/// </summary>
	public void WritePathDown(MapPosition pos1, MapPosition pos2)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.R + 1 < row)
		{
			for (int i = pos1.R + 1; i < row; i++)
			{
				if (map[i][pos1.C] != -1)
				{
					break;
				}
				map_bool[i][pos1.C] = true;
				if (pos1.C < pos2.C)
				{
					WritePathRight(map_pos[i][pos1.C]);
				}
				else
				{
					WritePathLeft(map_pos[i][pos1.C]);
				}
			}
		}
	}

	public void WritePathDownFull(MapPosition pos1)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.R + 1 < row)
		{
			for (int i = pos1.R + 1; i < row; i++)
			{
				if (map[i][pos1.C] != -1)
				{
					break;
				}
				map_bool[i][pos1.C] = true;
				WritePathRight(map_pos[i][pos1.C]);
				WritePathLeft(map_pos[i][pos1.C]);
			}
		}
	}
	public void WritePathLeft(MapPosition pos1)
	{
		if (pos1.C - 1 >= 0)
		{
			for (int i = pos1.C - 1; i >= 0; i--)
			{
				if (map[pos1.R][i] != -1)
				{
					break;
				}
				map_bool[pos1.R][i] = true;
			}
		}
	}
	/// <summary>
	/// First leg to the left; the second leg turns down when pos2 has the larger row index, and up
	/// otherwise.
	/// </summary>
	public void WritePathLeft(MapPosition pos1, MapPosition pos2)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.C - 1 >= 0)
		{
			for (int i = pos1.C - 1; i >= 0; i--)
			{
				if (map[pos1.R][i] != -1)
				{
					break;
				}
				map_bool[pos1.R][i] = true;
				if (pos1.R < pos2.R)
				{
					WritePathDown(map_pos[pos1.R][i]);
				}
				else
				{
					WritePathUp(map_pos[pos1.R][i]);
				}
			}
		}
	}
	public void WritePathLeftFull(MapPosition pos1)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.C - 1 >= 0)
		{
			for (int i = pos1.C - 1; i >= 0; i--)
			{
				if (map[pos1.R][i] != -1)
				{
					break;
				}
				map_bool[pos1.R][i] = true;
				WritePathDown(map_pos[pos1.R][i]);
				WritePathUp(map_pos[pos1.R][i]);
			}
		}
	}
	public void WritePathRight(MapPosition pos1)
	{
		if (pos1.C + 1 < col)
		{
			for (int i = pos1.C + 1; i < col; i++)
			{
				if (map[pos1.R][i] != -1)
				{
					break;
				}
				map_bool[pos1.R][i] = true;
			}
		}
	}
	/// <summary>
	/// First leg to the right, with the same choice of second-leg turn as the leftward version.
	/// </summary>
	public void WritePathRight(MapPosition pos1, MapPosition pos2)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.C + 1 < col)
		{
			for (int i = pos1.C + 1; i < col; i++)
			{
				if (map[pos1.R][i] != -1)
				{
					break;
				}
				map_bool[pos1.R][i] = true;
				if (pos1.R < pos2.R)
				{
					WritePathDown(map_pos[pos1.R][i]);
				}
				else
				{
					WritePathUp(map_pos[pos1.R][i]);
				}
			}

		}
	}

	public void WritePathRightFull(MapPosition pos1)
	{
		map_bool[pos1.R][pos1.C] = true;
		if (pos1.C + 1 < col)
		{
			for (int i = pos1.C + 1; i < col; i++)
			{
				if (map[pos1.R][i] != -1)
				{
					break;
				}
				map_bool[pos1.R][i] = true;
				WritePathDown(map_pos[pos1.R][i]);
				WritePathUp(map_pos[pos1.R][i]);
			}

		}
	}

	/// <summary>
	/// Third leg: walks up from pos2. An empty unmarked cell is passed over, an unmarked tile
	/// blocks, and the first marked cell completes the path. Returns false on reaching the top edge
	/// without a mark.
	/// </summary>
	public bool CheckPathUp(MapPosition pos2)
	{
		if (pos2.R - 1 >= 0)
		{
			for (int i = pos2.R - 1; i >= 0; i--)
			{
				if (map[i][pos2.C] != -1 && !map_bool[i][pos2.C])
				{
					return false;
				}
				else if (map_bool[i][pos2.C])
				{
					// Slides further along the marked run toward clickPos1's row, so the turn can
					// line up with clickPos1; path[1] is the cell in clickPos1's column on the row
					// reached. It reads the clickPos1 field, so callers must set that field to the
					// start cell first.
					while(i>clickPos1.R && map_bool[i-1][pos2.C])
					{
						i--;
					}
					path[0] = map_pos[i][pos2.C];
					path[1] = map_pos[i][clickPos1.C];
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Third leg downward; the slide moves down toward clickPos1's row.
	/// </summary>
	public bool CheckPathDown(MapPosition pos2)
	{
		if (pos2.R + 1 < row)
		{
			for (int i = pos2.R + 1; i < row; i++)
			{
				if (map[i][pos2.C] != -1 && !map_bool[i][pos2.C])
				{
					return false;
				}
				else if (map_bool[i][pos2.C])
				{
					while(i < clickPos1.R && map_bool[i+1][pos2.C])
					{
						i++;
					}
					path[0] = map_pos[i][pos2.C];
					path[1] = map_pos[i][clickPos1.C];
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Third leg to the left; path[1] is taken from clickPos1's row at the column reached.
	/// </summary>
	public bool CheckPathLeft(MapPosition pos2)
	{
		if (pos2.C - 1 >= 0)
		{
			for (int i = pos2.C - 1; i >= 0; i--)
			{
				if (map[pos2.R][i] != -1 && !map_bool[pos2.R][i])
				{
					return false;
				}
				else if (map_bool[pos2.R][i])
				{
					while(i> clickPos1.C && map_bool[pos2.R][i-1])
					{
						i--;
					}
					path[0] = map_pos[pos2.R][i];
					path[1] = map_pos[clickPos1.R][i];
					return true;
				}
			}
		}
		return false;
	}
	/// <summary>
	/// Third leg to the right; the slide moves right toward clickPos1's column.
	/// </summary>
	public bool CheckPathRight(MapPosition pos2)
	{
		if (pos2.C + 1 < col)
		{
			for (int i = pos2.C + 1; i < col; i++)
			{
				if (map[pos2.R][i] != -1 && !map_bool[pos2.R][i])
				{
					return false;
				}
				else if (map_bool[pos2.R][i])
				{
					while(i< clickPos1.C && map_bool[pos2.R][i+1])
					{
						i++;
					}
					path[0] = map_pos[pos2.R][i];
					path[1] = map_pos[clickPos1.R][i];
					return true;
				}
			}
		}
		return false;
	}
}
