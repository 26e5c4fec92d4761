/*
 * Checks that an ACValue stores 10 as something other than plain "10", reads back 250 both ways,
 * and still reads 250 after a float is set.
 */
using Xunit;

public class SaveTests
{
    [Fact]
    public void ACValueKeepsItsValueThroughTheCipher()
    {
        ACValue gold = ACValue.Create<int>(value: 10);
        Assert.NotEqual("10", gold.encryptedValue);
        gold.SetValue(250);
        Assert.Equal(250, gold.GetSecureValue<int>());
        Assert.Equal(250, gold.GetUnsecureValue<int>());
        gold.SetValue(3.5f);
        Assert.Equal(250, gold.GetSecureValue<int>());
    }
}
