/// <summary>
/// A guidance window; when AniEnd is called, it hides itself by its window ID and sets the game
/// state to game over.
/// </summary>
public class UIManhua2 : UIBaseWindow{
	public override void InitWindowOnAwake()
	{
		base.InitWindowOnAwake();
		windowID = WindowID.WindowID_Guidance15;
		InitWindowData();
	}
	
	public override void InitWindowData()
	{
		base.InitWindowData();
	}
	
	public override void ShowWindow( object data = null )
	{
		base.ShowWindow( data );
	}
	
	public void AniEnd()
	{
	    UIManager.GetInstance().HideWindow(WindowID.WindowID_Guidance15);
        ManagerGameState.Instance.CurState = GameState.GS_Game_Over;
	}
}
