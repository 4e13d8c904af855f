/// <summary>
/// Callback type for a scroll value change, alongside one for a flower combo's color, score and
/// move reduction.
/// </summary>
public delegate void OnScrollValueChangedCallBack(float value);

public delegate void OnComboFlowersCallback(EColorType colorType, int score, bool reduceMove);
