using System.Collections.Generic;
using UnityEngine;
using golf;

/// <summary>
/// The game's side of the GDPR consents: on each session state it sets up the consent service with this
/// user, fetches the current consents and keeps them; answers given by the user are sent to the service.
/// </summary>
public class GolfGDPR : MonoBehaviour
{
    public static GolfGDPR Instance { get; private set; }

    [SerializeField] public string endPointUrl = "http://127.0.0.1:8091/gdpr";
    [SerializeField] public float fetchTimeout = 10f;
    [SerializeField] public float cachedDataValidityDays = 1f;

    private Dictionary<GDPR.ConsentType, GDPR.ConsentData> consents = new Dictionary<GDPR.ConsentType, GDPR.ConsentData>();

    public GDPR.FetchConsentResult LastFetchResult { get; private set; }

    private void Awake()
    {
        Instance = this;
        GDPR.ConsentsResponseListeners += OnConsentsResponse;
    }

    private void OnDestroy()
    {
        GDPR.ConsentsResponseListeners -= OnConsentsResponse;
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public void OnSessionStateReceived(session_state data)
    {
        GDPRPersistence.Initialize(data.user_id);
        consents.Clear();

        GDPR.SetFetchTimeout(fetchTimeout);
        foreach (GDPR.ConsentType type in new[] { GDPR.ConsentType.PrivacyPolicy, GDPR.ConsentType.TargetedAds })
        {
            GDPR.SetConsentStateDefaults(type, GDPR.ConsentState.NotSeen, true, false, false);
            GDPR.SetCachedDataValidityDuration(type, cachedDataValidityDays);
        }

        if (GDPR.SetupWithCustomToken(data.user_id, data.authentication_token, endPointUrl, data.country_code ?? string.Empty))
        {
            GDPR.FetchCurrentConsents(false);
        }
        else
        {
            Debug.LogWarning("GDPR: setup refused for user " + data.user_id);
        }
    }

    private void OnConsentsResponse(GDPR.FetchConsentResult result, GDPR.ConsentData[] data)
    {
        LastFetchResult = result;
        if (result != GDPR.FetchConsentResult.Success)
        {
            Debug.LogWarning("GDPR: fetch failed: " + result);
            return;
        }

        foreach (GDPR.ConsentData consent in data)
        {
            consents[consent.type] = consent;
            Debug.Log("GDPR: " + consent);
        }

        GDPRPersistence.TargetedAdsAreNotRelevantToUser = HasConsentData(GDPR.ConsentType.TargetedAds)
            && consents[GDPR.ConsentType.TargetedAds].state == GDPR.ConsentState.NotRelevant;
    }

    public bool HasConsentData(GDPR.ConsentType type)
    {
        return consents.ContainsKey(type);
    }

    public bool ShouldAskConsent(GDPR.ConsentType type)
    {
        return HasConsentData(type) && consents[type].shouldAskConsent;
    }

    public bool IsConsentGiven(GDPR.ConsentType type)
    {
        return HasConsentData(type) && consents[type].consentIsGiven;
    }

    public bool SetUserAnswer(GDPR.ConsentType type, bool answer)
    {
        if (!GDPR.SetUserAnswer(type, answer))
        {
            return false;
        }

        GDPR.ConsentData consent = HasConsentData(type) ? consents[type] : new GDPR.ConsentData { type = type };
        consent.state = GDPR.ConsentState.Answered;
        consent.shouldAskConsent = false;
        consent.consentIsGiven = answer;
        consents[type] = consent;

        if (type == GDPR.ConsentType.TargetedAds)
        {
            GDPRPersistence.OnTargetedAdsConsentChoice();
        }
        return true;
    }
}
