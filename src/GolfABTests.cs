using System.Collections.Generic;
using System.Xml;
using UnityEngine;

/// <summary>
/// The A/B test groups the server put this user in (session_state user_abtests),
/// and which tests the treat configuration (TreatABTestConfiguration.xml) applies
/// </summary>
public class GolfABTests : MonoBehaviour
{
    public enum AbTests
    {
        shop_deal_revamp,
        tier_fees
    }

    public static GolfABTests Instance;

    private const string DEFAULT_CONTROL_GROUP = "control";

    private Dictionary<string, string> groupsByAbTest = new Dictionary<string, string>();
    private Dictionary<string, bool> treatedAbTests = new Dictionary<string, bool>();
    private string controlGroupName = DEFAULT_CONTROL_GROUP;
    private string parsedTreatText;

    private void Awake()
    {
        Instance = this;
    }

    public string ControlGroupName
    {
        get
        {
            ReadTreatConfiguration();
            return controlGroupName;
        }
    }

    public void TreatABTestData(List<golf.user_abtest> userAbTests)
    {
        groupsByAbTest.Clear();
        if (userAbTests == null)
        {
            return;
        }

        foreach (golf.user_abtest abTest in userAbTests)
        {
            groupsByAbTest[abTest.abtest_name] = abTest.group_name;
        }
        Debug.Log("GolfABTests: " + groupsByAbTest.Count + " A/B test groups received");
    }

    public string GetGroupForAbTest(AbTests abTest)
    {
        return GetGroupForAbTest(abTest.ToString());
    }

    public string GetGroupForAbTest(string abTestName)
    {
        string group;
        if (groupsByAbTest.TryGetValue(abTestName, out group))
        {
            return group;
        }
        return ControlGroupName;
    }

    public bool IsAbTestActive(AbTests abTest)
    {
        return IsAbTestActive(abTest.ToString());
    }

    /// <summary>
    /// A test is active when the user has a group in it and the treat configuration does not switch it off
    /// </summary>
    public bool IsAbTestActive(string abTestName)
    {
        if (!groupsByAbTest.ContainsKey(abTestName))
        {
            return false;
        }

        ReadTreatConfiguration();
        bool treated;
        if (treatedAbTests.TryGetValue(abTestName, out treated))
        {
            return treated;
        }
        return true;
    }

    private void ReadTreatConfiguration()
    {
        if (ConfigurationManager.Instance == null)
        {
            return;
        }

        string treatText = ConfigurationManager.Instance.GetTreatABTestRawTextData();
        if (treatText == parsedTreatText)
        {
            return;
        }

        parsedTreatText = treatText;
        treatedAbTests.Clear();
        controlGroupName = DEFAULT_CONTROL_GROUP;
        if (string.IsNullOrEmpty(treatText))
        {
            return;
        }

        try
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(treatText);
            XmlElement root = doc.DocumentElement;
            if (root.HasAttribute("control"))
            {
                controlGroupName = root.GetAttribute("control");
            }
            foreach (XmlElement abTest in root.GetElementsByTagName("abtest"))
            {
                treatedAbTests[abTest.GetAttribute("name")] = abTest.GetAttribute("active") != "0";
            }
        }
        catch (XmlException e)
        {
            Debug.LogError("GolfABTests: treat configuration not readable: " + e.Message);
        }
    }
}
