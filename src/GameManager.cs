/*
 * Holds game-wide state in a single lazily created object that any script reaches through
 * GameManager.Instance. It is a plain class rather than a component, so the instance lives in a
 * static field and keeps its values across scene loads. The scripts here use stopTimer to gate and
 * halt the countdown, and they clear fromMenu before leaving a level.
 */
using UnityEngine;

public class GameManager 
{
	/// <summary>
	/// Created on the first access to Instance and not replaced afterwards.
	/// </summary>
	private static GameManager instance;
	public int		i_TruckNo = 1;
	public int		i_TruckColorNo = 3;
	public int		i_SelectedCar = 1;
	public int		i_SelectedColor = 1;
	
	public int		i_SelectedTyre = 1;
	
	public bool		b_FirstTimeGame ;
	
	public bool		b_IsFirstTime = false ;
	
	public bool		b_ratingDialogShown ;
	
	public int		i_SelectedSticker;
	public int		i_SelectedAddon;
	public int		i_SelectedLight;
	public int		i_SelectedSmiley;
	public int		i_SelectedBg;
	
	
	public bool		b_OneDirtDone;
	public bool		b_TwoDirtDone;
	public bool		b_ThreeDirtDone;
	public bool		b_FourDirtDone;
	public bool		b_FiveDirtDone;
	public bool		b_SixDirtDone;
	
	public bool		b_DirstCompleted;
	
	public bool		b_SecondTyreDone;
	public bool		b_ThirdTyreDone;
	public bool		b_FirstTyreDone;
	public bool		b_AllTyreDone;
	
	public int		count;
	public int		count_Dig;
	public int		count_Dumper;
	public int		count_Roller;
	
	public bool		b_SoapFirstPos = false;
	public bool		b_SoapCompleted = false;
	public float	f_StickerX;
	public float	f_StickerY;
	public float	f_SmileyX;
	public float	f_SmileyY;
	public float	f_AddonX;
	public float	f_AddonY;
	
	public Vector3	v_LastPosition = Vector3.zero;
	public Vector3	v_CurrentPosition = Vector3.zero;
	/// <summary>
	/// Starts true, so Controller's countdown stays idle until HideStory or NextLevel clears it;
	/// time-over, crash and level end set it back to true.
	/// </summary>
	public bool		stopTimer = true;
	public bool		fromMenu = true;
	
	public bool		b_SoapUpdateStopper = true;
	public float	f_SoapDummyValue;
	
	public bool		b_WaterShowerDone;
	public bool		b_WaterShowerFirst;
	
	public bool		b_WaterCompleted;
	
	public float	f_ShowerDummyValue ;
	
	public bool		stop1=true;
	
	public bool		b_TowelDone = false;
	public bool		b_TowelCompleted = false;
	
	public bool		b_ShinerDone = false;
	public bool		b_ShinerCompleted = false;
	
	public bool		b_CrackFirstDone = false;
	public bool		b_CrackSecondDone = false;
	public bool		b_AllCrackDone = false;
	
	public bool		b_ExitDialogEnable = false;
	public bool		b_BtnEnabled = false;

    public bool isSteering=true;
    public bool isArrow=true;
    public bool lvl10stop1=true;
    public int truckSelected;
    public int checkPoint;
    public int horse=1;
    public float remainingCount = 5f;
    public int time;

    public Vector3 PrePosition;

    public int i;
    public int tutorial;


	/// <summary>
	/// Private, so the only instance is the one that Instance creates.
	/// </summary>
	private GameManager()
	{
	
	}


	public static GameManager Instance
	{
		get
		{
			// The first caller builds the object; every later call returns that same one.
			if(instance == null)
			{
				instance = new GameManager();
			}
			return instance;
		}
	}
}
