using Xunit;

public class UITests
{
    [Fact]
    public void IOFEncodesDigitsAndDashAndReadsThemBack()
    {
        string code = IOF.Enccoder("-1234567890");
        Assert.Equal("fbhg34", IOF.LoadFromString(code, 5));
        Assert.Equal("-1234567890", IOF.Deccoder(code));
        Assert.Equal("", IOF.Deccoder(IOF.Enccoder("x")));
    }
}
