/*
 * Keeps one licence record as JSON under a single PlayerPrefs key. SetLicense writes it from a key
 * and a licence response, GetLicenseData reads it back or returns null, and ClearLicenseInfo
 * removes it. GetLicense reduces the record to a level number.
 */
using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// The stored licence record (JSON in PlayerPrefs) and the machine's id.
/// </summary>
public static class LicenseInfo
{
    const string LICENSE_DATA_KEY = "LicenseData";

    public static int GetLicense()
    {
        LicenseData data = GetLicenseData();
        // Returns 1 only when a record exists and its scheme is the pro scheme; no record, or any
        // other scheme, gives 0.
        return data != null && data.SchemeId == LicenseController.SCHEME_ID_PRO ? 1 : 0;
    }

    public static string GetUniqueId()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public static void SetLicense(string key, Response response)
    {
        LicenseData data = new LicenseData();
        data.LicenseKey = key;
        data.SchemeId = response.SchemeId;
        data.HardwareId = GetUniqueId();
        // The check time is stored as text in invariant format, so it does not depend on the
        // user's locale.
        data.LastCheck = DateTime.Now.ToString(CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(LICENSE_DATA_KEY, JsonUtility.ToJson(data));
    }

    public static LicenseData GetLicenseData()
    {
        if (!PlayerPrefs.HasKey(LICENSE_DATA_KEY))
            return null;
        return JsonUtility.FromJson<LicenseData>(PlayerPrefs.GetString(LICENSE_DATA_KEY));
    }

    public static void ClearLicenseInfo()
    {
        PlayerPrefs.DeleteKey(LICENSE_DATA_KEY);
    }
}
