/*
 * Checks a promo code's length locally, then asks a server in a coroutine and reports the outcome
 * through two events. CheckValidity expects six semicolon-separated fields whose last is a Base64
 * SHA-1 of the rest plus secretKey, and turns every failure into an error message.
 * HandleValidationResult raises OnValidationSucceeded with reward and premium flag, or
 * OnValidationFailed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;
using System.Text;

public class PromoCodeValidator : MonoBehaviour {
    public string baseUrl;
    public string secretKey;
    public int gameId;
    public int promoCodeLength = 10;

    public event Action<int, bool> OnValidationSucceeded;
    public event Action<string> OnValidationFailed;

    public bool CheckFormat(string promoCode)
    {
        // Null or empty codes and any code whose length differs from promoCodeLength fail; with
        // the default 10, "ABCDE12345" passes and "ABC" fails.
        if (string.IsNullOrEmpty(promoCode) || (!string.IsNullOrEmpty(promoCode) && promoCode.Length != promoCodeLength))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Run with StartCoroutine; it yields until the request completes and reports the outcome
    /// through the events rather than a return value.
    /// </summary>
    public IEnumerator CheckValidity(string promoCode)
    {
        string url = "{0}?code={1}&gameId={2}&t={3}";
        // The t parameter carries the current tick count, so repeated requests for the same code
        // produce different URLs.
        object[] arguments = new object[] { this.baseUrl, promoCode, this.gameId, DateTime.Now.Ticks };
        WWW www = new WWW(string.Format(url, arguments));
        yield return www;

        ValidationResult validationResult;

        try
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                throw new Exception("Network error.");
            }

            string result = www.text;

            if (string.IsNullOrEmpty(result))
            {
                throw new Exception("No result.");
            }

            string[] segments = result.Split(new char[] { ';' });

            if (segments.Length != 6)
            {
                // A two-field reply starting with "error" passes the server's message through; any
                // other field count is a format error.
                if (segments.Length == 2 && segments[0] == "error")
                {
                    throw new Exception(segments[1]);
                }
                else
                {
                    throw new Exception("Invalid result format.");
                }
            }

            string resultHash = segments[segments.Length - 1];
            // Strips the trailing hash to rebuild the signed text, e.g. "valid;a;b;true;50;H"
            // gives "valid;a;b;true;50", which is hashed with secretKey and compared to H.
            string content = result.Replace(";" + resultHash, string.Empty);          
            string calculatedHash = CalculateHash(content, this.secretKey);

            if (resultHash != calculatedHash)
            {
                throw new Exception("Integrity check failed.");
            }

            string valid = segments[0];
            
            if (valid != "valid")
            {
                throw new Exception("Invalid promotional code.");
            }

            try
            {
                // Fields 3 and 4 hold the premium flag and reward; a parse failure becomes the
                // generic invalid-code message.
                bool isPremium = bool.Parse(segments[3]);
                int value = int.Parse(segments[4]);
                validationResult = new ValidationResult()
                {
                    Type = ValidationResultType.Success,
                    Reward = value,
                    IsPremium = isPremium
                };
            }
            catch (Exception)
            {
                throw new Exception("Invalid promotional code."); 
            }
        }
        catch (Exception e)
        {
            validationResult = new ValidationResult()
            {
                Type = ValidationResultType.Error,
                Error = e.Message
            };
        }

        www.Dispose();
        HandleValidationResult(validationResult);
        yield return null;
    }

    private void HandleValidationResult(ValidationResult validationResult)
    {
        // A success with reward 0 falls through to the last branch and is reported as an invalid
        // code.
        if (validationResult != null && validationResult.Type == ValidationResultType.Success && validationResult.Reward != 0)
        {
            if (OnValidationSucceeded != null)
            {
                OnValidationSucceeded(validationResult.Reward, validationResult.IsPremium);
            }
        }
        else if (validationResult != null && validationResult.Type == ValidationResultType.Error && !string.IsNullOrEmpty(validationResult.Error))
        {
            if (OnValidationFailed != null)
            {
                OnValidationFailed(validationResult.Error);
            }
        }
        else if (OnValidationFailed != null)
        {
            OnValidationFailed("Invalid promotional code.");
        }
    }

    private string CalculateHash(string content, string secretKey)
    {
        SHA1Managed sha1 = new SHA1Managed();
        byte[] data = Encoding.UTF8.GetBytes(content + secretKey);
        sha1.ComputeHash(data);
        // ComputeHash fills sha1.Hash; its 20 bytes encode to 28 Base64 characters, which must
        // match the server's last field exactly.
        return Convert.ToBase64String(sha1.Hash);
    }
}
