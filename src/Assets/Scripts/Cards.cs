//カードの種類（Noneはまだ出していない）
public enum Cards
{
    /// <summary>
    /// Members take the values 0 to 7 in order, so None is 7.
    /// </summary>
    Isebuy,
    Konomi,
    Kohaku,
    Temari,
    Amaru,
    Hana,
    Mayo,
    None
}
