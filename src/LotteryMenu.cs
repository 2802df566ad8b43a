using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using RC;
using RC.DataItem;
using RC.MiniGame;
using RC2;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Lottery menu view.
/// draws spawns placed cell and prize prefs and controll it
/// </summary>
public class LotteryMenu : MonoBehaviour
{
    #region cached references
    public const int LotteryCellsCount = 12;//static constant

    [SerializeField] private LotteryBox lotteryBox;//cached ref
    [SerializeField] private Page page;//cached ref
    #endregion

    #region prize rapresentation in scene

    [SerializeField] private tk2dUIScrollableArea area;
    [Header("Lottery Cells")] 
    [SerializeField] List<LotteryCell> LotteryCellBtnList;//cached refs to lottery cells 

    [SerializeField] private ShadowTextMesh debugText;
    #endregion

    #region array for choosing cell
    private List< LotteryPrize> fakePrizesList = new List<LotteryPrize>(); // 3 fake prizes
    private List< LotteryPrize> mixedPrizesList = new List<LotteryPrize>(); //combined lis of bot fake prizes and realPrize
    private List<int> OpenedCellsIds = new List<int>(); // id's of openened cells
    #endregion
    
    #region Statics
    private static int _lotteryGameStarted=-1;//is lottery started static ccontaner(0/1 as bool)
    public static bool lotteryGameStarted // get set for prefab
    {
        // Reads PlayerPrefs on every get, so the value survives restarts; the static field is only
        // a cache.
        get {
            _lotteryGameStarted = PlayerPrefs.GetInt("LotteryGameStarted", 0);
            return _lotteryGameStarted > 0; 
        }
        set {
            _lotteryGameStarted = value ? 1 : 0;
            PlayerPrefs.SetInt("LotteryGameStarted", _lotteryGameStarted);
        } 
    }
    private static RC.MiniGame.LotteryPrize _realPrizeMenu; // current winned prize (when 3 matchers appeared)
    public RC.MiniGame.LotteryPrize realPrizeMenu // real prize of lottery setter getter static contaner
    {
        get {
            // Decoded from PlayerPrefs on every get, so each read returns a fresh prize object.
            _realPrizeMenu = LotteryPoolData.QuaternionToLotteryPrize(PlayerPrefsX2.GetQuaternion("LotteryMenuRealPrizeIndex"));
            return _realPrizeMenu;
        }
        set {
            _realPrizeMenu = value;
            PlayerPrefsX2.SetQuaternion("LotteryMenuRealPrizeIndex", LotteryPoolData.LotteryPrizeToQuaternion(_realPrizeMenu));
        }
    }
    private static List<LotteryPrize> menuGeneratedPrizesList = new List<LotteryPrize>();// list for all cell view 
    private static LotteryPrize currentRealPrize; //current winned prize
    public static bool isWinned = false;
    #endregion
    #region Events 
    public static event Action<RC.MiniGame.LotteryPrize> OnPrizeWin = delegate (RC.MiniGame.LotteryPrize prz)
    {};
    #endregion
    
    
    private void Awake()
    {
        page.OnComeInStart = onComeInStart;
        // The page callback is hooked first, so it is still set when the page is later shown.
        gameObject.SetActive( false );//disable entire lotterymenu 
    }
    

    private void OnEnable()
    {
        LotteryCell.OnCellOpened +=CellOpenedAction;
        OnPrizeWin += WinPrize;
        area.OnScroll += OnScrollAction;

            // Starts the scroll at 1 and sets 10 as the destination, so the opening scroll keeps
            // it above the 0.5 back threshold.
            area.DestValue = 10;
            area.Value = 1;

        // Order matters. Prefs must load before generation, because generation reads
        // CurrentPoolValue. InitLotteryMenu must run after generation, because it reads
        // menuGeneratedPrizesList.
        LoadPrefsData();//load locked/unlocked invidual prize - rewards; current pool of prize
        generatePrizesList();//generating prizes by current pool
        InitLotteryMenu();// sets the menu each time it enabing
        HighlightWinnedPrize(); // rises when winned , clears when new lottery

        StartCoroutine(blinkRandomCell());
    }

    private void OnDisable()
    {
        // The events are static, so handlers must be removed here. Otherwise a disabled menu would
        // keep receiving cell and win callbacks, and re-enabling would add them twice.
        LotteryCell.OnCellOpened -=CellOpenedAction;
        OnPrizeWin -= WinPrize;
        area.OnScroll -= OnScrollAction;
       
            
    }

    private void CellOpenedAction(LotteryCell cell)
    {
        OpenedCellsIds.Add( cell.cellId );
        
        SaveCellsData(); //store the opened cells
        
        CheckForWin(); //check for 3 win 
    }


    /// <summary>
    /// Without a saved pool index, start at pool 0 and persist it. Without saved prize statuses for
    /// this pool, start all false with no real prize picked.
    /// </summary>
    private void LoadPrefsData()
    {
        if ( PlayerPrefs.HasKey( "LotteryCurrentPoolIndex" ) )
        {
            LotteryPoolData.CurrentPoolIndex = PlayerPrefs.GetInt( "LotteryCurrentPoolIndex", 0 );
        }
        else
        {
            LotteryPoolData.CurrentPoolIndex = 0;
            PlayerPrefs.SetInt( "LotteryCurrentPoolIndex", LotteryPoolData.CurrentPoolIndex );
        }

        LotteryPoolData.NextPrizeToOpenIndex =
            PlayerPrefs.GetInt( "LotteryNextPrizeToOpenIndex ", 0 );

        LotteryPoolData.CurrentPoolValue =
            LotteryPoolData.LotteryPoolValues[LotteryPoolData.CurrentPoolIndex]; //gets current fo repacement pool
        LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex =
            PlayerPrefs.GetInt("LotteryPoolRealPrizeIndex",
                -1); //index of real prize in pool

        if ( PlayerPrefs.HasKey( "LotteryPrizesStatusOfPool" + LotteryPoolData.CurrentPoolValue.poolNumber ) )
        {
            LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList = new List< bool>(
                PlayerPrefsX.GetBoolArray( "LotteryPrizesStatusOfPool" + LotteryPoolData.CurrentPoolValue.poolNumber ) );
             
            
        }
        else
        {
           
            LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList.Clear();
            LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex = -1;
            PlayerPrefs.SetInt( "LotteryPoolRealPrizeIndex", LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex );
            bool[] list =
                new bool[LotteryPoolData.CurrentPoolValue
                   .poolPrizesCount]; //creating state container for prizes (all false)
            RC2Utill.FillArray( list, false );

            LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList = list.ToList();
            PlayerPrefsX.SetBoolArray(("LotteryPrizesStatusOfPool" + LotteryPoolData.CurrentPoolValue.poolNumber).ToString(),
                list);
        } //saving such container

        OpenedCellsIds =
            new List<int>( PlayerPrefsX.GetIntArray("LotteryOpenedCellInd") ); //containes all cell which are opened by player

    }

    /// <summary>
    /// Clears the saved board and opened cells and rewinds the next-prize index, so
    /// generatePrizesList finds no saved layout and draws a new one.
    /// </summary>
    public void ResetplayField()//will be called by bbutten
    {
        ClearPrefsData(); //clears his prefs
        
        OpenedCellsIds.Clear(); //clears opened cells
        
        lotteryGameStarted = false;//unlock the game

        isWinned = false;
        
        foreach ( var cellBtn in LotteryCellBtnList ) //bring al the cell in closed state
        {
            cellBtn.AnimateOpening(false, false);
        }

        LotteryPoolData.NextPrizeToOpenIndex = 0; //tell game tt its firs tme we playing this pool. -> next real prize to win would be first
        ResetAllCelPrizes(); //clear his content for second randomize fpr new pool
        generatePrizesList(); // recall pool generating
        
        InitLotteryMenu(); // all over again 

    }

    /// <summary>
    /// Deleting LotteryGeneratedPrizes is what makes the next generatePrizesList call draw a fresh
    /// board.
    /// </summary>
    private void ClearPrefsData() //to clear prefs after winning or all-fail scenario or after pool switching
    {
        if ( PlayerPrefs.HasKey( "LotteryOpenedCellInd" ) )
        {
            PlayerPrefs.DeleteKey( "LotteryOpenedCellInd" ); 
        }

        if ( PlayerPrefs.HasKey( "LotteryNextPrizeToOpenIndex " ) )
        {
            PlayerPrefs.DeleteKey( "LotteryNextPrizeToOpenIndex " );
        }

        if ( PlayerPrefs.HasKey( "LotteryGeneratedPrizes" ) )
        {
            PlayerPrefs.DeleteKey( "LotteryGeneratedPrizes" );
        }
    }

    private void SaveCellsData()
    {
        PlayerPrefsX.SetIntArray("LotteryOpenedCellInd", OpenedCellsIds.ToArray());
    }

    public void InitLotteryMenu()
    {
        if ( lotteryGameStarted )
        {
            MakeAllCellsAvailable(true); // all cells  touchable
            MakeAllcellsOpened(false); // close all cells
            for ( int i = 0; i < OpenedCellsIds.Count; i++ ) //reopen cells witch was opened earlier
            {
                LotteryCellBtnList[OpenedCellsIds[i]].SetOpenClose( true );
                LotteryCellBtnList[OpenedCellsIds[i]].SetAvailable(false);


                // Cells get prizes in opening order, not by cell id. So the i-th opened cell shows
                // the i-th generated prize, which keeps a restored board the same as before.
                LotteryPrize prize =
                    menuGeneratedPrizesList[i]; //stires genated in this game session elements in cur pool
                LotteryCellBtnList[OpenedCellsIds[i]].SetContent(prize); //reselt content of cells 
            }
        }
        else //when game isn't active clear all menu cells, and make all of them available 
        {

            // With no game started, cells are touchable only while tickets remain.
            MakeAllCellsAvailable( lotteryBox.TicketBalance > 0); //first checking do we have ticket to even start
            MakeAllcellsOpened(false); //close all cells
        }
    }

    private void onComeInStart()
    {
        BarController.Show(this); //non main pages requires acrion button on bottom to go back by default

        KTplayButtonController
           .Show(
                this); //this button has binded animation - hide/show on scroll. we ned his state here because we are do hiding of this page on scroll - action
        //also its had diferent action - start game, then dissapear and open next genereted by pool prize
    }

    private void generatePrizesList()
    {
        menuGeneratedPrizesList.Clear(); //clears previosly created menu prizes list
        mixedPrizesList.Clear();//clears mixed prizes
        fakePrizesList.Clear();//clear fake prizes

        // A saved layout takes priority, so reopening the menu restores the same board. The real
        // prize is read back from its own saved key.
        if ( PlayerPrefs.HasKey( "LotteryGeneratedPrizes" ) )
        {
            menuGeneratedPrizesList.Clear();
            List< UnityEngine.Quaternion > listOfprizesQuated =
                PlayerPrefsX2.GetQuaternionArray( "LotteryGeneratedPrizes" ).ToList();
            
            for ( int i = 0; i < listOfprizesQuated.Count; i++ )
            {
                LotteryPrize LotteryPrize = LotteryPoolData.QuaternionToLotteryPrize( listOfprizesQuated[i] );

                menuGeneratedPrizesList.Add( LotteryPrize );
            }

            currentRealPrize = realPrizeMenu;
            return;
        }
        
        LotteryPool curPool = LotteryPoolData.CurrentPoolValue; // gets the pool
        
        currentRealPrize = LotteryPoolData.CurrentPoolValue.GetRandomUnusedRealPrize(); // gets the current real prize from given pool
        PlayerPrefs.SetInt("LotteryPoolRealPrizeIndex", LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex); //saves it
        if ( currentRealPrize != null ) // if we have unused prizes in thic one 
        {
            // creating and configurating prize view item (real + fake)
            KeyValuePair< int, LotteryPrize.PrizeCategory> prize;
            // Redraws until checkPrizeState accepts the id, meaning the item is not already owned
            // or maxed. Coin fallbacks have negative ids, which always pass.
            do
            {
                prize = GetRandomPrizeIdAndCategory( currentRealPrize.prizeRarity, currentRealPrize.reward );
            }while ( !checkPrizeState(prize.Key)  );

            currentRealPrize.PrizeId = prize.Key;
            currentRealPrize.prizeCategory = prize.Value;
            // Coin prizes carry the amount as a negative PrizeId, so the reward is recovered by
            // negating it. For example, -100 gives 100.
            if ( currentRealPrize.prizeCategory == LotteryPrize.PrizeCategory.coins )
                currentRealPrize.reward = -currentRealPrize.PrizeId;
            // adding our real prize 
            mixedPrizesList.Clear();
            
            mixedPrizesList.Add( currentRealPrize ); 
            mixedPrizesList.Add( currentRealPrize );
            mixedPrizesList.Add( currentRealPrize );

            realPrizeMenu = currentRealPrize;

            fakePrizesList.Clear();
            
                //filling our fake list
            for ( int i = 0; i < 3; i++ )
            {
               
                System.Random rand = new System.Random(UnityEngine.Random.Range(0,20000));
                LotteryPrize.PrizeRarities prizeRarity;
                
                LotteryPrize przToAdd;
                
                do
                {
                    // rand.Next(1, 3) yields 1 or 2 only, so the rolled rarity is one of those two
                    // enum values. It is then overridden by the drawn id below.
                    prizeRarity = (LotteryPrize.PrizeRarities)rand.Next( 1, 3 );//randomize fake prize rarity

                    int id = RandomfakePrizeId();
                switch ( id )
                {
                    case 1 :
                        prizeRarity = LotteryPrize.PrizeRarities.common;
                        break;
                    case 2 :
                        prizeRarity = LotteryPrize.PrizeRarities.rare;
                        break;
                    default :
                        break;
                }

                // Negative ids mark coin prizes, and their reward is the absolute value. For
                // example, id -50 gives reward 50.
                if ( id < 0 )
                    prizeRarity = RC.MiniGame.LotteryPrize.PrizeRarities.coins;
               
                przToAdd = new LotteryPrize(prizeRarity);


                KeyValuePair<int, LotteryPrize.PrizeCategory> lotteryPrize =
                    GetRandomFakePrizeIdAndCategory( prizeRarity, id );

                przToAdd.PrizeId = lotteryPrize.Key;
                przToAdd.prizeCategory = lotteryPrize.Value;

                if ( przToAdd.prizeCategory == LotteryPrize.PrizeCategory.coins && przToAdd.PrizeId < 0 )
                    przToAdd.reward = -przToAdd.PrizeId;
                } while ( przToAdd.PrizeId == currentRealPrize.PrizeId || listContainPrizeId( fakePrizesList, przToAdd.PrizeId ) ) ;
               
               
                fakePrizesList.Add( przToAdd ); // create our item in list , cause real prize is added as well
            }

            mixedPrizesList.AddRange(fakePrizesList);
            mixedPrizesList.AddRange(fakePrizesList);
                
            mixedPrizesList = ShuffleList( mixedPrizesList ); // shuffle real and fake prizes as first group

            mixedPrizesList.AddRange( ShuffleList( fakePrizesList ) ); //also shuffle and add the fake prizes as last group

            menuGeneratedPrizesList.Clear(); 
            menuGeneratedPrizesList = new List<LotteryPrize>( mixedPrizesList );
            
            
            // Prizes are stored as quaternions, one per entry, in the same order as the cells will
            // be handed out.
            List< UnityEngine.Quaternion > listOfprizesQuated = new List<UnityEngine.Quaternion>();

            for ( int i = 0; i < menuGeneratedPrizesList.Count; i++ ) //convert from our prizes to quaternion on save for getterer on next startup
            {
                LotteryPrize przi = menuGeneratedPrizesList[i];
                listOfprizesQuated.Add( LotteryPoolData.LotteryPrizeToQuaternion( przi ) );
            }

            PlayerPrefsX2.SetQuaternionArray( "LotteryGeneratedPrizes", listOfprizesQuated.ToArray() );
            
        }
        else //tell good luck next pool
        {
            LotteryPoolData.CurrentPoolIndex++;
            LotteryPoolData.CurrentPoolValue.poolRealPrizeIndex = -1;
            PlayerPrefs.SetInt( "LotteryCurrentPoolIndex", LotteryPoolData.CurrentPoolIndex );
            LoadPrefsData();
            LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList.Clear();
            bool[] list =
                new bool[LotteryPoolData.CurrentPoolValue
                   .poolPrizesCount]; //creating state container for prizes (all false)
            RC2Utill.FillArray( list, false );

            LotteryPoolData.CurrentPoolValue.PoolPrizeStatusList = list.ToList();
            PlayerPrefsX.SetBoolArray(("LotteryPrizesStatusOfPool" + LotteryPoolData.CurrentPoolValue.poolNumber).ToString(),
                list);
            

            LotteryPoolData.CurrentPoolValue = LotteryPoolData.LotteryPoolValues[LotteryPoolData.CurrentPoolIndex];
            
            Debug.Log("pool filled. next pool id is "+LotteryPoolData.CurrentPoolIndex);
            LotteryPoolData.NextPrizeToOpenIndex = 0;
            PlayerPrefs.SetInt( "LotteryNextPrizeToOpenIndex ", LotteryPoolData.NextPrizeToOpenIndex);
            generatePrizesList();
        }
    }
    
    public static void CheckForWin()
    {
        // Guards against firing OnPrizeWin again once the board is won.
        if ( isWinned )
            return;
        
        
        // NextPrizeToOpenIndex was already advanced past the prize just handed out, so minus 1 is
        // the index of the latest opened entry. The win fires once that reaches the last real
        // copy. For example, with real copies at 2, 5 and 8, the win comes on the 9th open (index
        // 8).
        int curCellsOpenIndex = LotteryPoolData.NextPrizeToOpenIndex-1;

        if ( curCellsOpenIndex >=indexOfLastRealPrize( menuGeneratedPrizesList, currentRealPrize ) )
        {
            isWinned = true;
            OnPrizeWin(currentRealPrize);
        }
    }
    
    public void WinPrize( RC.MiniGame.LotteryPrize prz ) //win event handler
    {
        Debug.LogWarning("WIN! Prize is"+prz.prizeCategory.ToString()+" "+prz.PrizeId.ToString());
        HighlightWinnedPrize();
        StartCoroutine( AnimatedelayBeforeOpenOtherCells( prz ) );

    }

    private static List< LotteryPrize> ShuffleList(List< LotteryPrize> ListToShuffle) //just little rw shuffle of list based on Random.next
    {
        System.Random rand = new System.Random();
        int count = ListToShuffle.Count;
        
        for ( int i = 0; i < count; i++ )
        {
            // Fisher-Yates step: swaps slot i with a random slot from i to the end, so every order
            // is equally likely. The list is shuffled in place and the same instance is returned.
            int rndInd = ( i + (int)( rand.NextDouble() * ( count - i ) ) );
            LotteryPrize pop = ListToShuffle[rndInd];
            ListToShuffle[rndInd] = ListToShuffle[i];
            ListToShuffle[i] = pop;
        }
        return ListToShuffle;
    }

    /// <summary>
    /// Scans from the end, so this returns the position of the third (last) real copy, matched by
    /// PrizeId. It returns -1 if none is found.
    /// </summary>
    private static int indexOfLastRealPrize( List< LotteryPrize> przList, RC.MiniGame.LotteryPrize realPrize )
        // gets last generated real prize witch would be  shown , if its < LAstOpenedCellIndex then its so lose scenario
    {
        int retval = -1; //returns -1 if prize doesnt exist

        for ( int i = przList.Count - 1; i >= 0; i-- )
        {
            if ( przList[i].PrizeId == realPrize.PrizeId )
            {
                retval = i;
                break;
            }
        }

        return retval;
    }

    /// <summary>
    /// Negative (coin) ids always pass. Equipment passes only if not purchased. Parts pass while
    /// the owned count is below the number of price entries.
    /// </summary>
    private bool checkPrizeState(int id)
    {
           
           if ( CoreDataShop.AllEquipComplect.ContainsKey( (id) ) )
            {
                if ( !CoreDataShop.EquipmentWasPurchased(id) )
                {
                    return true;
                }
            }
            else if ( CoreDataShop.AllParts.ContainsKey( (CoreDataShop.PartType)id ) )
            {
                int countOfPart = RC.RoverPart.GamePartData.GetCountOfPart((CoreDataShop.PartType)id);
                PartData partData = CoreDataShop.AllParts[(CoreDataShop.PartType)id];
                if ( countOfPart < partData.CurrencyPrices.Count )
                {
                    return true;
                }
            }
            
            if ( id < 0 )
                return true;

        return false;
    }

    private IEnumerator AnimatedelayBeforeOpenOtherCells( RC.MiniGame.LotteryPrize prz )
    {

        // Starts right after the last real copy. Every earlier entry has already been handed to a
        // cell by the time the win fires.
        int curCellsOpenIndex = indexOfLastRealPrize( menuGeneratedPrizesList, currentRealPrize )+1 ;
        
        
        while ( curCellsOpenIndex <menuGeneratedPrizesList.Count ) //animate from last opened cell to lase element in list
        {
            // Gives the next remaining prize to the first still-closed cell in list order, one
            // cell per 0.05 s tick. Each one is saved so a reload shows it opened.
            for ( int i = 0; i < LotteryCellBtnList.Count; i++ ) // open set content animate
            {
                LotteryCell cell = LotteryCellBtnList[i];
                if ( cell.isCellOpened )
                    continue;
                cell.SetContent( menuGeneratedPrizesList[curCellsOpenIndex] );
                cell.AnimateOpening( true,true );
                OpenedCellsIds.Add( cell.cellId ); //save
                SaveCellsData();
                break;
                       
                            
            }

            yield return new WaitForSeconds(0.05f);
            curCellsOpenIndex++;
        }
        
        lotteryBox.saveWinnedGift(prz);
        
        yield return new WaitForSeconds(0.5f);
        lotteryBox.showSplashLotteryPrize( prz );
    }

    private void HighlightWinnedPrize()
    {
        if ( !isWinned )
            return;
        
         // Highlights every cell showing the real prize, matched by PrizeId.
         List<LotteryCell> similarCells = LotteryCellBtnList.FindAll(p=>p.prizeInCell!=null && p.prizeInCell.PrizeId == currentRealPrize.PrizeId);
         foreach ( var similarCell in similarCells )
         {
             similarCell.SetWinState(similarCell!=null);
         }
    }

    #region mass configure
    public void MakeAllCellsAvailable(bool isAvailable)
    {
        for ( int i = 0; i < LotteryCellBtnList.Count; i++ )
        {
            LotteryCell cell = LotteryCellBtnList[i];
            cell.SetAvailable(isAvailable);
        }
    }

    private void MakeAllcellsOpened(bool isOpened)
    {
        for ( int i = 0; i < LotteryCellBtnList.Count; i++ )
        {
            LotteryCell cell = LotteryCellBtnList[i];
            cell.SetOpenClose(isOpened);
        }
    }

    private void ResetAllCelPrizes()
    {
        for ( int i = 0; i < LotteryCellBtnList.Count; i++ )
        {
            LotteryCell cell = LotteryCellBtnList[i];
            cell.ResetCellPrize();
        }
    }
    
    #endregion

    #region random stars blink for close cell

    private IEnumerator blinkRandomCell()
    {
        // Int Random.Range excludes the max, so 2 or 3 stars blink, capped by the number of closed
        // cells.
        int cellstoBlinkCount = UnityEngine.Random.Range(2, 4);
        for ( int i = 0; i < Mathf.Min(closedCellsIds().Count,cellstoBlinkCount); i++ )
        {
            int randomStarInCell = UnityEngine.Random.Range(0, closedCellsIds().Count);
            LotteryCellBtnList[closedCellsIds()[randomStarInCell]].BlinkStar();
        }
        
        // Waits 2 or 3 seconds, then restarts itself. The chain ends when the object is
        // deactivated and Unity stops its coroutines.
        yield return new WaitForSeconds( UnityEngine.Random.Range( 2,4 ) );

        StartCoroutine( blinkRandomCell()) ;

    }
    #endregion
    //backscroll
    private void OnScrollAction( object sender )
    {
        // Scrolling back below half of the range returns to the previous page.
        if ( area.Value < 0.5f )
        {
            PageController.GoBackFunc();
        }
    }
    
   
    
   //utill
    private bool listContainPrizeId(List<RC.MiniGame.LotteryPrize> list, int _id)
    {
        bool retval = false;
        for ( int i = 0; i < list.Count; i++ )
        {
            retval = retval || ( list[i].PrizeId == _id);
        }
        
        return retval;
    }


    #region get next elements methods..

    /// <summary>
    /// Hands out prizes strictly in generated order and persists the advanced index, so a reload
    /// continues from the same entry.
    /// </summary>
    public static RC.MiniGame.LotteryPrize GetNextPrizeFromCurrentGeneratedList() //element for next cell creation
    {
        int LotteryNextPrizeIndex = LotteryPoolData.NextPrizeToOpenIndex;
        LotteryPrize prz = menuGeneratedPrizesList[LotteryNextPrizeIndex];
        
        
        LotteryPoolData.NextPrizeToOpenIndex++; // advances by 1 element for next call
        PlayerPrefs.SetInt( "LotteryNextPrizeToOpenIndex ", LotteryPoolData.NextPrizeToOpenIndex );

        return prz;
    }

    public KeyValuePair< int, LotteryPrize.PrizeCategory> GetRandomPrizeIdAndCategory(LotteryPrize.PrizeRarities rarities, int reward = -1)
    {
        LotteryPrize.PrizeCategory category;
        List< int > keyList;
        System.Random rand = new System.Random( UnityEngine.Random.Range(0, 100000 ));
        int rnd;
        switch ( rarities )
        {
            case LotteryPrize.PrizeRarities.common: // common (ships, propeller, silencer)
                keyList = new List<int>( LotteryPoolData.CommonPrizes.Keys );
                // Makes keyList.Count random picks with replacement, so some keys may never be
                // tried. If no pick passes, a coin prize is returned instead.
                for ( int i = 0; i < keyList.Count; i++ )
                {
                    rnd = rand.Next( keyList.Count );
                    if ( checkPrizeState( keyList[rnd] ) )
                    {
                        category = LotteryPoolData.CommonPrizes[keyList[rnd]];
                        return new KeyValuePair<int, LotteryPrize.PrizeCategory>( keyList[rnd], category );
                    }
                }
                return new KeyValuePair<int, LotteryPrize.PrizeCategory>( RandomCoinPrizeId(), LotteryPrize.PrizeCategory.coins );
                
            case LotteryPrize.PrizeRarities.rare: // rare parts(guns)
                keyList = new List<int>( LotteryPoolData.RarePrizes.Keys );
                for ( int i = 0; i < keyList.Count; i++ )
                {
                    rnd = rand.Next( keyList.Count );
                    if ( checkPrizeState( keyList[rnd] ) )
                    {
                        category = LotteryPoolData.RarePrizes[keyList[rnd]];
                        return new KeyValuePair<int, LotteryPrize.PrizeCategory>( keyList[rnd], category );
                    }
                }
                return new KeyValuePair<int, LotteryPrize.PrizeCategory>( RandomCoinPrizeId(), LotteryPrize.PrizeCategory.coins );

            case LotteryPrize.PrizeRarities.coins:
                // For coins the reward is passed in and negated into the id, following the
                // negative-id coin convention.
                return new KeyValuePair< int, LotteryPrize.PrizeCategory >( -reward, LotteryPrize.PrizeCategory.coins);
            
            case LotteryPrize.PrizeRarities.None: //none means not initialized elemnt. usually is cell with water torpedo
                return new KeyValuePair<int, LotteryPrize.PrizeCategory>( -1, LotteryPrize.PrizeCategory.None ); //-1 for none prpose its ewer fine prize id


            default :
                                    return new KeyValuePair<int, LotteryPrize.PrizeCategory>( -1, LotteryPrize.PrizeCategory.None ); //-1 for none prpose its ewer fine prize id

               
        }
    }
    public KeyValuePair< int, LotteryPrize.PrizeCategory> GetRandomFakePrizeIdAndCategory(LotteryPrize.PrizeRarities rarities, int prizeId = 0)
    {
        LotteryPrize.PrizeCategory category;
        List< int > keyList;
        System.Random rand = new System.Random( UnityEngine.Random.Range(0, 100000 ));
        int rnd;
        switch ( rarities )
        {
            case LotteryPrize.PrizeRarities.common: // common (ships, propeller, silencer)
                keyList = new List<int>( LotteryPoolData.CommonPrizes.Keys );
                for ( int i = 0; i < keyList.Count; i++ )
                {
                    rnd = rand.Next( keyList.Count );
                    if ( checkPrizeState( keyList[rnd] ) )
                    {
                        category = LotteryPoolData.CommonPrizes[keyList[rnd]];
                        return new KeyValuePair<int, LotteryPrize.PrizeCategory>( keyList[rnd], category );
                    }
                }
                // Fallback when no common item passes: any coin key, with no ownership check.
                keyList = new List<int>( LotteryPoolData.CoinPrizes.Keys );
                rnd = rand.Next( keyList.Count );
                category = LotteryPoolData.CoinPrizes[keyList[rnd]];
                
                return new KeyValuePair<int, LotteryPrize.PrizeCategory>( keyList[rnd], category );
                
            case LotteryPrize.PrizeRarities.rare: // rare parts(guns
                keyList = new List<int>( LotteryPoolData.RarePrizes.Keys );
                for ( int i = 0; i < keyList.Count; i++ )
                {
                    rnd = rand.Next( keyList.Count );
                    if ( checkPrizeState( keyList[rnd] ) )
                    {
                        category = LotteryPoolData.RarePrizes[keyList[rnd]];
                        return new KeyValuePair<int, LotteryPrize.PrizeCategory>( keyList[rnd], category );
                    }
                }
                keyList = new List<int>( LotteryPoolData.CoinPrizes.Keys );
                rnd = rand.Next( keyList.Count );
                category = LotteryPoolData.CoinPrizes[keyList[rnd]];
                
                return new KeyValuePair<int, LotteryPrize.PrizeCategory>( keyList[rnd], category );

            case LotteryPrize.PrizeRarities.coins:
				keyList = new List<int>( LotteryPoolData.CoinPrizes.Keys );
				rnd = rand.Next( keyList.Count );  
				category = LotteryPoolData.CoinPrizes[ keyList[ rnd ] ]; 
				// The category comes from a random coin key, but the id returned is the one passed
				// in by the caller.
				return new KeyValuePair<int, LotteryPrize.PrizeCategory>( prizeId, category );
            
            case LotteryPrize.PrizeRarities.None: //none means not initialized elemnt. usually is cell with water torpedo
                return new KeyValuePair<int, LotteryPrize.PrizeCategory>( -1, LotteryPrize.PrizeCategory.None ); //-1 for none prpose its ewer fine prize id


            default :
                        
                                    return new KeyValuePair<int, LotteryPrize.PrizeCategory>( -1, LotteryPrize.PrizeCategory.None ); //-1 for none prpose its ewer fine prize id


                
                
        }
       
    }

    private List< int > closedCellsIds()
    {
        List< int > retVal = new List<int>();
        for ( int i = 0; i < LotteryCellBtnList.Count; i++ )
         {
             if ( LotteryCellBtnList[i].isCellOpened == false )
                 retVal.Add( i );
         }

        return retVal;
    }
    /// <summary>
    /// Weighted pick over FakePrizeProb. For example, weights {1:2, 2:1, -10:1} sum to 4; a roll of
    /// 2.5 passes 2 and stops at 3 on key 2. The result is -1 only if no entry is reached.
    /// </summary>
    private int RandomfakePrizeId()
    {
        float prob = 0;
        foreach ( var pair in LotteryPoolData.FakePrizeProb ) // sum of all probabilities
        {
            prob += pair.Value;
        }

        float probSum = 0;

        float randomAmount = UnityEngine.Random.Range(0, prob);
        for ( int i = 0; i < LotteryPoolData.FakePrizeProb.Count; i++ )
        {
            probSum += LotteryPoolData.FakePrizeProb.ElementAt( i ).Value;//accumulate probabilities until the random pick is reached
            if ( probSum >= randomAmount )
            {
                return LotteryPoolData.FakePrizeProb.ElementAt( i ).Key;
            }
        }

        return -1;
    }
    
    /// <summary>
    /// Same weighted pick, restricted to negative (coin) keys; the non-coin weights are left out of
    /// the total.
    /// </summary>
    private int RandomCoinPrizeId()
    {
        float prob = 0;
        foreach ( var pair in LotteryPoolData.FakePrizeProb ) // sum of coin probabilities
        {
            if(pair.Key<0)
                prob += pair.Value;
        }

        float probSum = 0;

        float randomAmount = UnityEngine.Random.Range(0, prob);
        for ( int i = 0; i < LotteryPoolData.FakePrizeProb.Count; i++ )
        {
            KeyValuePair< int, float > kvp = LotteryPoolData.FakePrizeProb.ElementAt( i );
            if(kvp.Key>=0) //skip not coins
                continue;
            probSum += LotteryPoolData.FakePrizeProb.ElementAt( i ).Value;//accumulate probabilities until the random pick is reached
            if ( probSum >= randomAmount )
            {
                return LotteryPoolData.FakePrizeProb.ElementAt( i ).Key;
            }
        }

        return -1;

        
        
        
    }
    #endregion
}
