/*
 * Tests PromoCodeValidator against a one-shot local HTTP server on a free port and collects both
 * its success and failure events into results. The constructor subscribes to both events and
 * points baseUrl at that port before any test runs. An answer is the content, a ';' and the hash
 * of the signed content with the validator's secret key.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PromoCodeTests : GameTest
{
    const string Code = "ABCDE12345";

    readonly PromoCodeValidator validator;
    readonly List<string> results = new List<string>();
    /// <summary>
    /// Initialised before the constructor body runs, so baseUrl can use it.
    /// </summary>
    readonly int port = FreePort();

    public PromoCodeTests()
    {
        validator = GameObject.Find("PromoCodeValidator").GetComponent<PromoCodeValidator>();
        validator.OnValidationSucceeded += delegate(int value, bool premium) { results.Add("valid " + value + " " + premium); };
        validator.OnValidationFailed += delegate(string error) { results.Add("failed " + error); };
        validator.baseUrl = "http://127.0.0.1:" + port + "/promo";
    }

    [Theory]
    [InlineData(Code, true)]
    [InlineData("ABCDE1234", false)]
    [InlineData("ABCDE123456", false)]
    [InlineData("", false)]
    public void FormatNeedsTenCharacters(string code, bool valid)
    {
        Assert.Equal(valid, validator.CheckFormat(code));
    }

    /// <summary>
    /// The first row signs 900 but sends 9000, so the hash does not match; null sends the content
    /// unsigned. The other signed rows fail on the content itself: an "invalid" status, a value of
    /// 0, a premium flag that is not a bool.
    /// </summary>
    [Theory]
    [InlineData("valid;" + Code + ";1;false;9000", "valid;" + Code + ";1;false;900", "Integrity check failed.")]
    [InlineData("error;Code already used", null, "Code already used")]
    [InlineData("invalid;" + Code + ";1;false;900", "invalid;" + Code + ";1;false;900", "Invalid promotional code.")]
    [InlineData("valid;" + Code + ";1;false;0", "valid;" + Code + ";1;false;0", "Invalid promotional code.")]
    [InlineData("valid;" + Code + ";1;maybe;900", "valid;" + Code + ";1;maybe;900", "Invalid promotional code.")]
    [InlineData("valid;" + Code + ";1", null, "Invalid result format.")]
    [InlineData("", null, "No result.")]
    public void RefusedAnswerReportsItsReason(string content, string signedContent, string error)
    {
        ServeOnce(port, signedContent == null ? content : content + ";" + Hash(signedContent, validator.secretKey));
        Check();

        Assert.Equal(new[] { "failed " + error }, results.ToArray());
    }

    [Fact]
    public void NoServerIsANetworkError()
    {
        // Nothing listens on the port, so the request fails as a network error.
        Check();

        Assert.Equal(new[] { "failed Network error." }, results.ToArray());
    }

    void Check()
    {
        // The code goes to CheckValidity as a click argument, and results are read after two
        // frames.
        Run("click PromoCodeValidator CheckValidity " + Code, "frames 2");
    }
}
