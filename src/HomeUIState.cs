/// <summary>
/// Home screen states; each value is the index of its panel in HomeUIManager.statePanels.
/// </summary>
public enum HomeUIState
{
    Singleplayer = 0,
}
