//スペシャルのルール（2はCPUなし）
public enum Special
{
    /// <summary>
    /// Numbered from zero in declaration order: OnPicked is 0, NoPicked is 1.
    /// </summary>
    OnPicked,
    NoPicked
}
