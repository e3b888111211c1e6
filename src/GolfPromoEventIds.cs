/*
 * Holds the string identifiers of promo events as constants. Most come in pairs: a generic id and
 * a specific id that appends "_$", where the "$" marks a variable part, as the existing purchase
 * comments show. Promo-lifecycle ids instead start with "$_". Match ids come in three parallel
 * families: plain, AD_ and SH_. The using directives are not referenced by this class.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Xml.Serialization;
using System.Security;
using System.Security.Cryptography;
using UnityObject = UnityEngine.Object;
using Object = UnityEngine.Object;

/// <summary>
/// Static and const-only, so it needs no instance or initialization, and its values are compiled
/// into each caller.
/// </summary>
public static class GolfPromoEventIds
{
    // specific event
    public const string EVENT_SPECIFIC_ACTIVATE_PROMO = "$_START_EVENT";    // usually fired at the beginning
    public const string EVENT_SPECIFIC_WAKEUP_PROMO = "$_WAKEUP_EVENT";     // fired at the beginning and at the wakeup time
    public const string EVENT_SPECIFIC_KILL_PROMO = "$_KILL_EVENT";         // fired when the promo should be killed
    /// <summary>
    /// The existing comment ties this id to the badgeEnd time in PromoBadgeData.
    /// </summary>
    public const string EVENT_SPECIFIC_RESET_BADGE_END_TRIGGER = "$_BADGE_RESET_EVENT";         // fired at the badgeEnd time defined within the PromoBadgeData
    public const string EVENT_SPECIFIC_OFFER_POPUP_DISMISS = "$_OFFER_POPUP_DISMISS"; // fired when the offer popup is dismissed and the user can continue



    // generic event ids
    public const string EVENT_GENERIC_IN_APP_PURCHASE = "IN_APP_PURCHASE"; // occurs when $ cents is spent for real currency
    public const string EVENT_SPECIFIC_IN_APP_PURCHASE = "IN_APP_PURCHASE_$";
    public const string EVENT_GENERIC_VIRTUAL_CURRENCY_PURCHASE = "VIRTUAL_CURRENCY_PURCHASE"; // occurs when $ virtual currency is spent
    public const string EVENT_SPECIFIC_VIRTUAL_CURRENCY_PURCHASE = "VIRTUAL_CURRENCY_PURCHASE_$";

    /// <summary>
    /// There are three tutorial completion ids: plain, AD and SH. They mirror the tier-selector and
    /// match families.
    /// </summary>
    public const string EVENT_TUTORIAL_FINISHED = "TUTORIAL_FINISHED";
    public const string EVENT_TUTORIAL_AD_FINISHED = "TUTORIAL_AD_FINISHED";
    public const string EVENT_TUTORIAL_SH_FINISHED = "TUTORIAL_SH_FINISHED";
	
    public const string EVENT_SESSION_STARTED = "SESSION_STARTED";

    /// <summary>
    /// A generic/specific pair for client version updates.
    /// </summary>
    public const string EVENT_GENERIC_CLIENT_VERSION_UPDATED = "CLIENT_VERSION_UPDATED";
    public const string EVENT_SPECIFIC_CLIENT_VERSION_UPDATED = "CLIENT_VERSION_UPDATED_$";

    public const string EVENT_GENERIC_ENTER_SHOP = "ENTER_SHOP";
    public const string EVENT_SPECIFIC_ENTER_SHOP = "ENTER_SHOP_$";
    public const string EVENT_GENERIC_LEAVE_SHOP = "LEAVE_SHOP";
    public const string EVENT_SPECIFIC_LEAVE_SHOP = "LEAVE_SHOP_$";

    public const string EVENT_ENTER_CUSTOMIZE = "ENTER_CUSTOMIZE";
    public const string EVENT_LEAVE_CUSTOMIZE = "LEAVE_CUSTOMIZE";

    public const string EVENT_ENTER_FREE_CASH = "ENTER_FREE_CASH";
    public const string EVENT_LEAVE_FREE_CASH = "LEAVE_FREE_CASH";

    public const string EVENT_ENTER_PLAY_WITH_FRIENDS = "ENTER_PLAY_WITH_FRIENDS";
    public const string EVENT_LEAVE_PLAY_WITH_FRIENDS = "LEAVE_PLAY_WITH_FRIENDS";

    public const string EVENT_ENTER_LEADERBOARDS = "ENTER_LEADERBOARDS";
    public const string EVENT_LEAVE_LEADERBOARDS = "LEAVE_LEADERBOARDS";

    public const string EVENT_GENERIC_ENTER_MINIGAME = "ENTER_MINIGAME";
    public const string EVENT_SPECIFIC_ENTER_MINIGAME = "ENTER_MINIGAME_$";
    public const string EVENT_GENERIC_LEAVE_MINIGAME = "LEAVE_MINIGAME";
    public const string EVENT_SPECIFIC_LEAVE_MINIGAME = "LEAVE_MINIGAME_$";

    /// <summary>
    /// Tier selector ids exist in plain, AD and SH forms. MATCH_STARTING has only a generic form,
    /// with no "_$" counterpart.
    /// </summary>
    public const string EVENT_TIER_SELECTOR = "TIER_SELECTOR";
    public const string EVENT_TIER_SELECTOR_AD = "TIER_SELECTOR_AD";
    public const string EVENT_TIER_SELECTOR_SH = "TIER_SELECTOR_SH";
    public const string EVENT_GENERIC_MATCH_STARTING = "MATCH_STARTING";
    public const string EVENT_GENERIC_MATCH_STARTED = "MATCH_STARTED";
    public const string EVENT_SPECIFIC_MATCH_STARTED = "MATCH_STARTED_$";
    public const string EVENT_GENERIC_MATCH_LOST = "MATCH_LOST";
    public const string EVENT_GENERIC_MATCH_WON = "MATCH_WON";
    public const string EVENT_GENERIC_MATCH_FINISHED = "MATCH_FINISHED";
    public const string EVENT_SPECIFIC_MATCH_FINISHED = "MATCH_FINISHED_$";
    public const string EVENT_SPECIFIC_MATCH_LOST = "MATCH_LOST_$";
    public const string EVENT_SPECIFIC_MATCH_WON = "MATCH_WON_$";

    /// <summary>
    /// Repeats the match family with the "AD_" prefix. This is one of three match families,
    /// together with the plain one and the SH_ one.
    /// </summary>
    public const string EVENT_GENERIC_AD_MATCH_STARTED = "AD_MATCH_STARTED";
    public const string EVENT_SPECIFIC_AD_MATCH_STARTED = "AD_MATCH_STARTED_$";
    public const string EVENT_GENERIC_AD_MATCH_LOST = "AD_MATCH_LOST";
    public const string EVENT_GENERIC_AD_MATCH_WON = "AD_MATCH_WON";
    public const string EVENT_GENERIC_AD_MATCH_FINISHED = "AD_MATCH_FINISHED";
    public const string EVENT_SPECIFIC_AD_MATCH_FINISHED = "AD_MATCH_FINISHED_$";
    public const string EVENT_SPECIFIC_AD_MATCH_LOST = "AD_MATCH_LOST_$";
    public const string EVENT_SPECIFIC_AD_MATCH_WON = "AD_MATCH_WON_$";

    /// <summary>
    /// Repeats the match family with the "SH_" prefix.
    /// </summary>
    public const string EVENT_GENERIC_SH_MATCH_STARTED = "SH_MATCH_STARTED";
    public const string EVENT_SPECIFIC_SH_MATCH_STARTED = "SH_MATCH_STARTED_$";
    public const string EVENT_GENERIC_SH_MATCH_LOST = "SH_MATCH_LOST";
    public const string EVENT_GENERIC_SH_MATCH_WON = "SH_MATCH_WON";
    public const string EVENT_GENERIC_SH_MATCH_FINISHED = "SH_MATCH_FINISHED";
    public const string EVENT_SPECIFIC_SH_MATCH_FINISHED = "SH_MATCH_FINISHED_$";
    public const string EVENT_SPECIFIC_SH_MATCH_LOST = "SH_MATCH_LOST_$";
    public const string EVENT_SPECIFIC_SH_MATCH_WON = "SH_MATCH_WON_$";
    /// <summary>
    /// This id contains "$" even though its name lacks SPECIFIC.
    /// </summary>
    public const string EVENT_GET_BACK_TO_TIER = "BACK_TO_TIER_$";

    public const string EVENT_USER_LOGGED_IN = "USER_LOGGED_IN";
    public const string EVENT_USER_LOGGED_IN_AS_GUEST = "USER_LOGGED_IN_AS_GUEST";
    public const string EVENT_USER_LOGGED_IN_AS_FACEBOOK = "USER_LOGGED_IN_AS_FACEBOOK";
    /// <summary>
    /// The value ends in "COUNTRY_$", not in "CODE_X" as the constant name does.
    /// </summary>
    public const string EVENT_USER_LOGGED_IN_IN_COUNTRY_CODE_X = "USER_LOGGED_IN_IN_COUNTRY_$";

    public const string EVENT_PLAYER_LEVEL_UP = "PLAYER_LEVEL_UP";
    /// <summary>
    /// This is the numbered counterpart of PLAYER_LEVEL_UP; the even and odd ids below have no "$"
    /// form.
    /// </summary>
    public const string EVENT_PLAYER_LEVEL_UP_NUMBER = "PLAYER_LEVEL_UP_$";
    public const string EVENT_PLAYER_EVEN_LEVEL_UP = "PLAYER_EVEN_LEVEL_UP";
    public const string EVENT_PLAYER_ODD_LEVEL_UP = "PLAYER_ODD_LEVEL_UP";

    public const string EVENT_GENERIC_ACHIEVEMENT_DONE = "ACHIEVEMENT_DONE";
    public const string EVENT_SPECIFIC_ACHIEVEMENT_DONE = "ACHIEVEMENT_DONE_$";
    /// <summary>
    /// Paying and non-paying user states have separate ids.
    /// </summary>
    public const string EVENT_IS_PAYING_USER = "IS_PAYING_USER";
    public const string EVENT_IS_NONPAYING_USER = "IS_NONPAYING_USER";
}
