/// <summary>
/// A pickup that carries an amount of money, 100 unless set.
/// </summary>
public class MoneyCash : Cash
{
    public int CountMoney = 100;
}
