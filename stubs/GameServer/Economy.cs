// The server stand-in's economy: per-user products, timed-bag slots, bags, soft purchases and shop
// deals, club upgrades, in-app receipts, free bonus, rewarded-video tokens and progressive rewards,
// lucky shot, perks. Prices, bag sizes, timers and prizes come from the game's own configuration
// file (Resources/GameConfiguration.json, or GOLF_CONFIG_FILE).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using golf;

public class EconomyState
{
    public Dictionary<int, int> Products = new Dictionary<int, int>();
    public user_timed_bag[] Slots = new user_timed_bag[4];
    public Dictionary<int, DateTime> SlotReadyAt = new Dictionary<int, DateTime>();
    public DateTime FreeCoinsAt;
    public DateTime FreeChestAt;
    public video_progressive Video = new video_progressive { prize_index = 1, cooldown = -1 };
    public DateTime VideoResetAt = DateTime.MaxValue;
    public HashSet<string> VideoTokens = new HashSet<string>();
    public DateTime FreeShotAt;
    public List<int> LuckyWon = new List<int>();
    public Dictionary<string, int> DealRemaining = new Dictionary<string, int>();
    public long DealsGeneration;
    public List<int> PerksUsed = new List<int>();
}

public static class Economy
{
    public const int SoftId = 1;
    public const int HardId = 2;
    public const int LuckyShotId = 3;
    public const int FreeCoinsAmount = 100;
    public static readonly TimeSpan FreeCoinsInterval = TimeSpan.FromHours(4);
    public static readonly TimeSpan FreeChestInterval = TimeSpan.FromHours(8);
    public static readonly TimeSpan FreeShotInterval = TimeSpan.FromHours(24);
    public static readonly TimeSpan DealsDuration = TimeSpan.FromHours(24);
    public const int StartingLuckyShots = 0;
    public const int StartingBallPowers = 2;
    // Timed bags count game seconds, which the host runs GOLF_TIME_SCALE of per real second (default 10).
    public static readonly double TimeScale = double.Parse(Environment.GetEnvironmentVariable("GOLF_TIME_SCALE") ?? "10", System.Globalization.CultureInfo.InvariantCulture);

    private static readonly Dictionary<User, EconomyState> states = new Dictionary<User, EconomyState>();
    private static readonly Random random = new Random();
    private static Dictionary<string, List<Dictionary<string, string>>> config;

    // The configuration lists by name, each row as field -> text value.
    public static Dictionary<string, List<Dictionary<string, string>>> Config
    {
        get
        {
            if (config == null)
            {
                config = LoadConfig(FindConfigFile());
            }
            return config;
        }
        set { config = value; }
    }

    static string FindConfigFile()
    {
        string path = Environment.GetEnvironmentVariable("GOLF_CONFIG_FILE");
        if (!string.IsNullOrEmpty(path))
        {
            return path;
        }
        for (DirectoryInfo dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
        {
            string candidate = Path.Combine(dir.FullName, "Resources", "GameConfiguration.json");
            if (File.Exists(candidate))
            {
                return candidate;
            }
        }
        return null;
    }

    public static Dictionary<string, List<Dictionary<string, string>>> LoadConfig(string path)
    {
        var lists = new Dictionary<string, List<Dictionary<string, string>>>();
        if (path == null || !File.Exists(path))
        {
            return lists;
        }
        using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(path)))
        {
            JsonElement root = doc.RootElement.GetProperty("gameConfig");
            foreach (JsonProperty list in root.EnumerateObject())
            {
                if (list.Value.ValueKind != JsonValueKind.Array)
                {
                    continue;
                }
                var rows = new List<Dictionary<string, string>>();
                foreach (JsonElement row in list.Value.EnumerateArray())
                {
                    var values = new Dictionary<string, string>();
                    foreach (JsonProperty field in row.EnumerateObject())
                    {
                        JsonElement value = field.Value.ValueKind == JsonValueKind.Object && field.Value.TryGetProperty("_value", out JsonElement v) ? v : field.Value;
                        values[field.Name] = value.ValueKind == JsonValueKind.String ? value.GetString() : value.GetRawText();
                    }
                    rows.Add(values);
                }
                lists[list.Name] = rows;
            }
        }
        return lists;
    }

    static List<Dictionary<string, string>> Rows(string list)
    {
        List<Dictionary<string, string>> rows;
        return Config.TryGetValue(list, out rows) ? rows : new List<Dictionary<string, string>>();
    }

    static string Get(Dictionary<string, string> row, string key)
    {
        string value;
        return row != null && row.TryGetValue(key, out value) ? value : string.Empty;
    }

    static int Int(Dictionary<string, string> row, string key)
    {
        int value;
        return int.TryParse(Get(row, key), out value) ? value : 0;
    }

    static int[] Ints(Dictionary<string, string> row, string key)
    {
        return Get(row, key).Split(',', StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToArray();
    }

    static Dictionary<string, string> Row(string list, string key, string value)
    {
        return Rows(list).FirstOrDefault(r => Get(r, key) == value);
    }

    public static EconomyState State(User user)
    {
        EconomyState state;
        if (!states.TryGetValue(user, out state))
        {
            state = NewState();
            states.Add(user, state);
        }
        return state;
    }

    // A new player: the clubs unlocked at level 1, the first common skin, a few ball powers, the
    // tutorial timed bag in the first slot; free coins and free chest ready.
    static EconomyState NewState()
    {
        EconomyState state = new EconomyState();
        foreach (var club in Rows("club").Where(c => Int(c, "level") <= 1))
        {
            state.Products[Int(club, "id")] = 1;
        }
        var skin = Rows("customizationItems").FirstOrDefault(r => Int(r, "id") >= 2000 && Int(r, "id") < 3000 && Get(r, "rarity") == "common");
        if (skin != null)
        {
            state.Products[Int(skin, "id")] = 1;
        }
        foreach (var power in Rows("ballPowersList"))
        {
            state.Products[Int(power, "id")] = StartingBallPowers;
        }
        state.Products[LuckyShotId] = StartingLuckyShots;
        var tutorialBag = Row("timedBagsList", "category", "tutorial");
        if (tutorialBag != null)
        {
            state.Slots[0] = new user_timed_bag { id = (uint)Int(tutorialBag, "id"), slot = 1, status = user_timed_bag.status_enum.locked };
        }
        state.FreeCoinsAt = DateTime.UtcNow;
        state.FreeChestAt = DateTime.UtcNow;
        state.FreeShotAt = DateTime.UtcNow;
        state.LuckyWon = new List<int>(new int[PrizeList(true).Count]);
        var video = state.Video;
        foreach (var prize in Rows("videoProgressivePrizes"))
        {
            video.prize_list.Add(new item_won { items_id = Int(prize, "productId"), quantity = Int(prize, "quantity") });
        }
        if (video.prize_list.Count == 0)
        {
            video.prize_list.Add(new item_won { items_id = SoftId, quantity = 50 });
            video.prize_list.Add(new item_won { items_id = SoftId, quantity = 100 });
            video.prize_list.Add(new item_won { items_id = HardId, quantity = 2 });
        }
        NewDeals(state);
        return state;
    }

    public static void FillSessionState(User user, session_state state)
    {
        EconomyState s = State(user);
        state.user_products = s.Products.Select(p => new product { id = p.Key, quantity = p.Value }).ToList();
        state.user_timed_bags = TimedBags(s);
        state.free_bonus_status = FreeBonus(s, new List<item_won>());
        state.lucky_shot_status = LuckyStatus(s, -1, new List<item_won>());
        state.video_ads_status = new video_ads { video_progressive_reward_data = VideoData(s) };
        state.new_shop_deal_status = DealStatus(s);
        state.equipped_items = user.Equipped;
    }

    // Handles the economy requests; false for the others.
    public static bool Handle(req request, User user, List<req> replies)
    {
        EconomyState s = State(user);
        req reply = new req();
        switch (request.type)
        {
            case req.type_enum.start_timed_bag_for_slot_request:
                reply.type = req.type_enum.start_timed_bag_for_slot_response;
                reply.start_timed_bag_for_slot_response_field = StartTimedBag(s, request.start_timed_bag_for_slot_request_field.slot);
                break;
            case req.type_enum.open_timed_bag_for_product_request:
                reply.type = req.type_enum.open_timed_bag_for_product_response;
                reply.open_timed_bag_for_product_response_field = new open_timed_bag_for_product_response { result = PayTimedBag(user, s, request.open_timed_bag_for_product_request_field.slot) };
                break;
            case req.type_enum.open_timed_bag_for_slot_request:
                reply.type = req.type_enum.open_timed_bag_for_slot_response;
                reply.open_timed_bag_for_slot_response_field = OpenTimedBag(user, s, request.open_timed_bag_for_slot_request_field.slot);
                break;
            case req.type_enum.BAG_REQUEST:
                reply.type = req.type_enum.BAG_RESPONSE;
                reply.bag_response_data = OpenBag(user, s, request.bag_request_data.type);
                break;
            case req.type_enum.COLLECT_FREE_BONUS_REQUEST:
                reply.type = req.type_enum.COLLECT_FREE_BONUS_RESULT;
                reply.collect_free_bonus_result_data = new collect_free_bonus_result { next_bonus = CollectFreeBonus(user, s, request.collect_free_bonus_request_data.game_type) };
                break;
            case req.type_enum.PURCHASE_PRODUCT_REQUEST:
                reply.type = req.type_enum.PURCHASE_PRODUCT_RESULT;
                reply.purchase_product_result_data = Purchase(user, s, request.purchase_product_data.purchase_id, Math.Max(1, request.purchase_product_data.quantity));
                break;
            case req.type_enum.upgrade_product_request:
                reply.type = req.type_enum.upgrade_product_result;
                reply.upgrade_product_result_data = Upgrade(user, s, request.upgrade_product_data.id);
                break;
            case req.type_enum.validate_transaction_request:
                reply.type = req.type_enum.validate_transaction_response;
                reply.validate_transaction_response_data = Validate(user, s, request.validate_transaction_request_data);
                break;
            case req.type_enum.video_ads_token_request_data:
                reply.type = req.type_enum.video_ads_token_response_data;
                reply.video_ads_token_response_data = new video_ads_token_response { token = VideoToken(s) };
                break;
            case req.type_enum.video_ads_end_request:
                reply.type = req.type_enum.video_ads_response_data;
                reply.video_ads_response_data = VideoEnd(user, s, request.video_ads_end_request_data.token);
                break;
            case req.type_enum.video_ads_reset_progressive_request:
                reply.type = req.type_enum.video_ads_reset_progressive_response_data;
                reply.video_ads_reset_progressive_response_data = VideoReset(s);
                break;
            case req.type_enum.LUCKY_SHOT_REQUEST:
                reply.type = req.type_enum.LUCKY_SHOT_RESPONSE;
                reply.lucky_shot_status_data = LuckyShot(user, s, request.lucky_shot_request_data ?? new lucky_shot_request());
                break;
            case req.type_enum.PERK_REQUEST:
                UsePerk(s, request.perk_request_data.id);
                return true;
            default:
                return false;
        }
        replies.Add(reply);
        return true;
    }

    #region Currencies and products
    static bool Spend(User user, string currency, int price)
    {
        if (currency == "cash")
        {
            if (user.HardCurrency < (ulong)price)
            {
                return false;
            }
            user.HardCurrency -= (ulong)price;
            return true;
        }
        if (user.SoftCurrency < (ulong)price)
        {
            return false;
        }
        user.SoftCurrency -= (ulong)price;
        return true;
    }

    // Adds a product; currencies go to the user's balances. Returns the update the client applies.
    static user_info_update Grant(User user, EconomyState s, int id, int quantity)
    {
        user_info_update update = new user_info_update { product_id = id, delta_amount = quantity, type = user_info_update.type_enum.ITEM_ADD };
        if (id == SoftId)
        {
            user.SoftCurrency += (ulong)quantity;
            update.type = user_info_update.type_enum.SOFT_CURRENCY;
            update.final_amount = (long)user.SoftCurrency;
            return update;
        }
        if (id == HardId)
        {
            user.HardCurrency += (ulong)quantity;
            update.type = user_info_update.type_enum.HARD_CURRENCY;
            update.final_amount = (long)user.HardCurrency;
            return update;
        }
        var club = Row("club", "id", id.ToString());
        int key = club != null ? Int(club, "quantityId") : id; // a club's cards count under its quantity id
        int owned;
        s.Products.TryGetValue(key, out owned);
        s.Products[key] = owned + quantity;
        update.final_amount = s.Products[key];
        return update;
    }

    static int Owned(EconomyState s, int id)
    {
        int owned;
        return s.Products.TryGetValue(id, out owned) ? owned : 0;
    }
    #endregion

    #region Bags
    // Items of a bag: coins, sometimes gems, club cards (the rest), a ball power or an item (not a default look, which every player has).
    public static List<item_won> DrawItems(User user, EconomyState s, int count, bool canGetRare)
    {
        List<item_won> items = new List<item_won>();
        var clubs = Rows("club").ToList();
        var powers = Rows("ballPowersList").ToList();
        var others = Rows("customizationItems").Where(r => Int(r, "id") >= 2000 && Get(r, "default") != "true" && (canGetRare || Get(r, "rarity") == "common")).ToList();
        for (int i = 0; i < count; i++)
        {
            item_won item;
            if (i == 0)
            {
                item = new item_won { items_id = SoftId, quantity = random.Next(50, 201) };
            }
            else if (i == 1 && canGetRare)
            {
                item = new item_won { items_id = HardId, quantity = random.Next(1, 4) };
            }
            else if (i == 2 && powers.Count > 0)
            {
                item = new item_won { items_id = Int(powers[random.Next(powers.Count)], "id"), quantity = 1 };
            }
            else if (i == 3 && others.Count > 0)
            {
                int id = Int(others[random.Next(others.Count)], "id");
                item = new item_won { items_id = id, quantity = 1 };
                if (Owned(s, id) > 0)
                {
                    item = new item_won { items_id = SoftId, quantity = 100, duplicate_id = id };
                }
            }
            else if (clubs.Count > 0)
            {
                item = new item_won { items_id = Int(clubs[random.Next(clubs.Count)], "quantityId"), quantity = random.Next(1, 4) };
            }
            else
            {
                item = new item_won { items_id = SoftId, quantity = 50 };
            }
            Grant(user, s, item.items_id, item.quantity);
            items.Add(item);
        }
        return items;
    }

    static bag_response OpenBag(User user, EconomyState s, bag_request.bag_type type)
    {
        string category = type == bag_request.bag_type.PREMIUM ? "premium" : type == bag_request.bag_type.VIP ? "vip" : "common";
        var bag = Row("bagsList", "itemsType", category);
        bag_response response = new bag_response { result = bag_response.result_enum.error };
        if (bag == null || Owned(s, Int(bag, "id")) <= 0)
        {
            return response;
        }
        s.Products[Int(bag, "id")]--;
        response.result = bag_response.result_enum.ok;
        response.items_won = DrawItems(user, s, Int(bag, "itemsNumber"), category != "common");
        foreach (var b in Rows("bagsList"))
        {
            response.products.Add(new product { id = Int(b, "id"), quantity = Owned(s, Int(b, "id")) });
        }
        return response;
    }
    #endregion

    #region Timed bags
    static List<user_timed_bag> TimedBags(EconomyState s)
    {
        List<user_timed_bag> bags = new List<user_timed_bag>();
        foreach (user_timed_bag bag in s.Slots)
        {
            if (bag != null)
            {
                UpdateTimer(s, bag);
                bags.Add(bag);
            }
        }
        return bags;
    }

    static void UpdateTimer(EconomyState s, user_timed_bag bag)
    {
        DateTime readyAt;
        if (s.SlotReadyAt.TryGetValue(bag.slot, out readyAt))
        {
            double left = Math.Max(0, (readyAt - DateTime.UtcNow).TotalSeconds) * TimeScale;
            bag.seconds_remaining = (uint)Math.Ceiling(left);
            bag.expiration_time = new DateTimeOffset(readyAt).ToUnixTimeSeconds();
        }
    }

    // A bag won in a match goes into the first free slot, locked.
    public static user_timed_bag AddTimedBag(EconomyState s, int bagId)
    {
        for (int i = 0; i < s.Slots.Length; i++)
        {
            if (s.Slots[i] == null)
            {
                s.Slots[i] = new user_timed_bag { id = (uint)bagId, slot = i + 1, status = user_timed_bag.status_enum.locked };
                return s.Slots[i];
            }
        }
        return null;
    }

    // The winner of a match gets a common timed bag, or is told the slots were full.
    public static timed_bag_info MatchBag(User user, bool won)
    {
        timed_bag_info info = new timed_bag_info();
        if (!won)
        {
            return info;
        }
        EconomyState s = State(user);
        var bag = Row("timedBagsList", "category", "timedCommon") ?? Rows("timedBagsList").FirstOrDefault();
        info.new_user_timed_bag = bag != null ? AddTimedBag(s, Int(bag, "id")) : null;
        info.would_have_won_timed_bag = info.new_user_timed_bag == null;
        return info;
    }

    static user_timed_bag SlotBag(EconomyState s, int slot)
    {
        return slot >= 1 && slot <= s.Slots.Length ? s.Slots[slot - 1] : null;
    }

    static start_timed_bag_for_slot_response StartTimedBag(EconomyState s, int slot)
    {
        start_timed_bag_for_slot_response response = new start_timed_bag_for_slot_response { result = start_timed_bag_for_slot_response.result_enum.error };
        user_timed_bag bag = SlotBag(s, slot);
        bool otherUnlocking = s.Slots.Any(b => b != null && b.status == user_timed_bag.status_enum.waiting && b != bag);
        var cfg = bag != null ? Row("timedBagsList", "id", bag.id.ToString()) : null;
        if (bag == null || bag.status != user_timed_bag.status_enum.locked || otherUnlocking || cfg == null)
        {
            return response;
        }
        bag.status = user_timed_bag.status_enum.waiting;
        s.SlotReadyAt[slot] = DateTime.UtcNow.AddSeconds(Int(cfg, "time") / TimeScale);
        UpdateTimer(s, bag);
        response.result = start_timed_bag_for_slot_response.result_enum.ok;
        response.user_timed_bags.Add(bag);
        return response;
    }

    // Gems to open now: the time left (all of it before the timer started) at pricePerTime per timePerPrice.
    public static int OpenPrice(Dictionary<string, string> cfg, double secondsLeft)
    {
        int perTime = Int(cfg, "pricePerTime");
        int timePerPrice = Int(cfg, "timePerPrice");
        if (timePerPrice <= 0)
        {
            return perTime;
        }
        return (int)Math.Ceiling(secondsLeft * perTime / timePerPrice);
    }

    static open_timed_bag_for_product_response.result_enum PayTimedBag(User user, EconomyState s, int slot)
    {
        user_timed_bag bag = SlotBag(s, slot);
        var cfg = bag != null ? Row("timedBagsList", "id", bag.id.ToString()) : null;
        if (cfg == null)
        {
            return open_timed_bag_for_product_response.result_enum.error;
        }
        DateTime readyAt;
        double left = s.SlotReadyAt.TryGetValue(slot, out readyAt) ? Math.Max(0, (readyAt - DateTime.UtcNow).TotalSeconds) * TimeScale : Int(cfg, "time");
        int price = bag.status == user_timed_bag.status_enum.locked
            ? ((Int(cfg, "time") + Math.Max(1, Int(cfg, "timePerPrice")) - 1) / Math.Max(1, Int(cfg, "timePerPrice"))) * Int(cfg, "pricePerTime")
            : OpenPrice(cfg, left);
        if (!Spend(user, "cash", price))
        {
            return open_timed_bag_for_product_response.result_enum.error;
        }
        bag.status = user_timed_bag.status_enum.ready;
        s.SlotReadyAt[slot] = DateTime.UtcNow;
        return open_timed_bag_for_product_response.result_enum.ok;
    }

    static open_timed_bag_for_slot_response OpenTimedBag(User user, EconomyState s, int slot)
    {
        open_timed_bag_for_slot_response response = new open_timed_bag_for_slot_response { result = open_timed_bag_for_slot_response.result_enum.error };
        user_timed_bag bag = SlotBag(s, slot);
        DateTime readyAt;
        bool ready = bag != null && s.SlotReadyAt.TryGetValue(slot, out readyAt) && readyAt <= DateTime.UtcNow;
        var cfg = bag != null ? Row("timedBagsList", "id", bag.id.ToString()) : null;
        if (!ready || cfg == null)
        {
            return response;
        }
        s.Slots[slot - 1] = null;
        s.SlotReadyAt.Remove(slot);
        response.result = open_timed_bag_for_slot_response.result_enum.ok;
        response.items_won = DrawItems(user, s, Int(cfg, "itemsNumber"), Get(cfg, "canGetPremium") == "1");
        return response;
    }
    #endregion

    #region Free bonus
    static free_bonus FreeBonus(EconomyState s, List<item_won> items)
    {
        DateTime now = DateTime.UtcNow;
        return new free_bonus
        {
            items_won = items,
            coins_amount = FreeCoinsAmount,
            coins_seconds_remaining = (int)Math.Ceiling(Math.Max(0, (s.FreeCoinsAt - now).TotalSeconds)),
            chest_seconds_remaining = (int)Math.Ceiling(Math.Max(0, (s.FreeChestAt - now).TotalSeconds))
        };
    }

    static free_bonus CollectFreeBonus(User user, EconomyState s, collect_free_bonus_request.game_type_enum type)
    {
        DateTime now = DateTime.UtcNow;
        List<item_won> items = new List<item_won>();
        if (type == collect_free_bonus_request.game_type_enum.Coins && s.FreeCoinsAt <= now)
        {
            s.FreeCoinsAt = now + FreeCoinsInterval;
            Grant(user, s, SoftId, FreeCoinsAmount);
            items.Add(new item_won { items_id = SoftId, quantity = FreeCoinsAmount });
        }
        else if (type == collect_free_bonus_request.game_type_enum.Daily && s.FreeChestAt <= now)
        {
            s.FreeChestAt = now + FreeChestInterval;
            var bag = Row("bagsList", "itemsType", "free");
            items = DrawItems(user, s, bag != null ? Int(bag, "itemsNumber") : 2, false);
        }
        return FreeBonus(s, items);
    }
    #endregion

    #region Purchases and deals
    static void NewDeals(EconomyState s)
    {
        s.DealsGeneration = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        s.DealRemaining.Clear();
        foreach (shop_deal_card card in DealCards(s))
        {
            s.DealRemaining[card.id] = card.max_buyable;
        }
    }

    // The deals of the day: club cards for coins (price rising with each unit), coins as an in-app
    // product (a basic offer; the store's id names neither coin nor cash, as the client tells them
    // apart by that) and a premium bag for gems (the banner).
    static List<shop_deal_card> DealCards(EconomyState s)
    {
        List<shop_deal_card> cards = new List<shop_deal_card>();
        var club = Rows("club").FirstOrDefault();
        if (club != null)
        {
            cards.Add(new shop_deal_card { id = "daily_deal", max_buyable = 3, costs = { 100, 200, 400 }, currencies = { "coin", "coin", "coin" }, box_type = shop_deal_card.box_enum.CLUB_CRATE, items = { Int(club, "id") }, quantities = { 2 } });
        }
        var coins = Row("productsList", "id", "coins_pack_1");
        if (coins != null)
        {
            cards.Add(new shop_deal_card { id = "deal_coins", max_buyable = 1, costs = { 0 }, currencies = { "deal_pack_1" }, box_type = shop_deal_card.box_enum.CLUB_CRATE, items = { SoftId }, quantities = { Int(coins, "amount") } });
        }
        var bag = Row("bagsList", "itemsType", "premium");
        if (bag != null)
        {
            cards.Add(new shop_deal_card { id = "deal_bag_premium", max_buyable = 1, costs = { 30 }, currencies = { "cash" }, box_type = shop_deal_card.box_enum.GOLF_BAG, items = { Int(bag, "id") }, quantities = { 1 } });
        }
        foreach (shop_deal_card card in cards)
        {
            int remaining;
            card.remaining = s.DealRemaining.TryGetValue(card.id, out remaining) ? remaining : card.max_buyable;
        }
        return cards;
    }

    static shop_deal_status DealStatus(EconomyState s)
    {
        double elapsed = (DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() - s.DealsGeneration) / 1000.0;
        if (elapsed >= DealsDuration.TotalSeconds)
        {
            NewDeals(s);
            elapsed = 0;
        }
        return new shop_deal_status { creation_timestamp = s.DealsGeneration, seconds_remaining = (float)(DealsDuration.TotalSeconds - elapsed), cards = DealCards(s) };
    }

    static purchase_product_result Purchase(User user, EconomyState s, string purchaseId, int quantity)
    {
        purchase_product_result result = new purchase_product_result { purchase_id = purchaseId };
        shop_deal_card deal = DealCards(s).FirstOrDefault(c => c.id == purchaseId);
        if (deal != null)
        {
            int unit = deal.max_buyable - deal.remaining;
            string currency = deal.currencies[Math.Min(unit, deal.currencies.Count - 1)];
            if (deal.remaining <= 0 || (currency != "coin" && currency != "cash"))
            {
                result.result = purchase_product_result.result_enum.NO_PENDING;
                return result;
            }
            if (!Spend(user, currency, deal.costs[Math.Min(unit, deal.costs.Count - 1)]))
            {
                result.result = purchase_product_result.result_enum.ERR_NOT_ENOUGH;
                return result;
            }
            s.DealRemaining[deal.id] = deal.remaining - 1;
            for (int i = 0; i < deal.items.Count; i++)
            {
                result.product_updates.Add(Grant(user, s, deal.items[i], deal.quantities[i]));
            }
            result.result = purchase_product_result.result_enum.SUCCESS;
            return result;
        }

        var product = Row("productsList", "id", purchaseId);
        string price = Get(product, "currency");
        if (product == null || (price != "coin" && price != "cash"))
        {
            result.result = purchase_product_result.result_enum.ERR_UNKNOWN_REQUEST;
            return result;
        }
        if (!Spend(user, price, Int(product, "price") * quantity))
        {
            result.result = purchase_product_result.result_enum.ERR_NOT_ENOUGH;
            return result;
        }
        result.product_updates.Add(Grant(user, s, Int(product, "productId"), Int(product, "amount") * quantity));
        result.result = purchase_product_result.result_enum.SUCCESS;
        return result;
    }

    // A receipt the store stand-in signed ("paid:<product>:<transaction>") grants the product, or the deal's items.
    static validate_transaction_result Validate(User user, EconomyState s, validate_transaction data)
    {
        validate_transaction_result result = new validate_transaction_result { product_id = data.product_id, transaction_id = data.transaction_id, deal_id = data.deal_id, result = validate_transaction_result.result_enum.INVALID };
        if (data.receipt != "paid:" + data.product_id + ":" + data.transaction_id)
        {
            return result;
        }
        if (!string.IsNullOrEmpty(data.deal_id))
        {
            shop_deal_card deal = DealCards(s).FirstOrDefault(c => c.id == data.deal_id);
            if (deal == null || deal.remaining <= 0)
            {
                return result;
            }
            s.DealRemaining[deal.id] = deal.remaining - 1;
            for (int i = 0; i < deal.items.Count; i++)
            {
                result.product_updates.Add(Grant(user, s, deal.items[i], deal.quantities[i]));
            }
        }
        else
        {
            var product = Row("productsList", "id", data.product_id);
            if (product == null)
            {
                return result;
            }
            result.product_updates.Add(Grant(user, s, Int(product, "productId"), Int(product, "amount")));
        }
        result.result = validate_transaction_result.result_enum.VALID;
        return result;
    }

    // Club upgrade: needs the cards of the next level; costs the level's price of the club's rarity.
    static upgrade_product_result Upgrade(User user, EconomyState s, int clubId)
    {
        upgrade_product_result result = new upgrade_product_result { purchase_id = clubId.ToString(), result = upgrade_product_result.result_enum.ERROR };
        var club = Row("club", "id", clubId.ToString());
        var item = Row("customizationItems", "id", clubId.ToString());
        var prices = item != null ? Row("purchasesUpgradesList", "type", Get(item, "upgradePurchaseTag")) : null;
        int level = Owned(s, clubId);
        if (club == null || prices == null || level <= 0)
        {
            return result;
        }
        int[] cardsNeeded = Ints(club, "maxValuePerLevel");
        int[] costs = Ints(prices, "priceList");
        string[] currencies = Get(prices, "currencyList").Split(',');
        if (level - 1 >= costs.Length || level - 1 >= cardsNeeded.Length || Owned(s, Int(club, "quantityId")) < cardsNeeded[level - 1])
        {
            return result;
        }
        if (!Spend(user, currencies[Math.Min(level - 1, currencies.Length - 1)], costs[level - 1]))
        {
            return result;
        }
        s.Products[clubId] = level + 1;
        result.result = upgrade_product_result.result_enum.SUCCESS;
        return result;
    }

    static void UsePerk(EconomyState s, int perkId)
    {
        if (Owned(s, perkId) > 0)
        {
            s.Products[perkId]--;
            s.PerksUsed.Add(perkId);
        }
    }
    #endregion

    // The reward of a collected achievement level (achievementsList: levelIds, rewards, rewardCurrency).
    public static void CollectAchievementReward(User user, int levelId)
    {
        foreach (var row in Rows("achievementsList"))
        {
            int level = Array.IndexOf(Ints(row, "levelIds"), levelId);
            if (level >= 0 && level < Ints(row, "rewards").Length)
            {
                Grant(user, State(user), Get(row, "rewardCurrency") == "cash" ? HardId : SoftId, Ints(row, "rewards")[level]);
            }
        }
    }

    #region Rewarded videos
    static video_progressive VideoData(EconomyState s)
    {
        if (s.VideoResetAt != DateTime.MaxValue)
        {
            s.Video.cooldown = (int)Math.Ceiling(Math.Max(0, (s.VideoResetAt - DateTime.UtcNow).TotalSeconds));
        }
        return s.Video;
    }

    static string VideoToken(EconomyState s)
    {
        string token = Guid.NewGuid().ToString("N");
        s.VideoTokens.Add(token);
        return token;
    }

    // A watched video (its token once) gives the next prize of the list; after the last one the
    // rewards rest for the cooldown.
    static video_ads_response VideoEnd(User user, EconomyState s, string token)
    {
        video_ads_response response = new video_ads_response { placement = video_ads_response.placement_id.placement_progressiveReward };
        video_progressive video = s.Video;
        if (!s.VideoTokens.Remove(token) || video.prize_index < 1 || video.prize_index > video.prize_list.Count)
        {
            response.result = video_ads_response.video_result_id.video_failed;
            response.video_ads_data = new video_ads { video_progressive_reward_data = VideoData(s) };
            return response;
        }
        item_won prize = video.prize_list[video.prize_index - 1];
        Grant(user, s, prize.items_id, prize.quantity);
        video.given_items.Add(prize.items_id);
        video.prize_index++;
        if (video.given_items.Count == video.prize_list.Count)
        {
            s.VideoResetAt = DateTime.UtcNow.AddSeconds(StandInSettings.ProgressiveVideoCooldownSeconds);
        }
        response.result = video_ads_response.video_result_id.video_success;
        response.video_ads_data = new video_ads { video_progressive_reward_data = VideoData(s) };
        return response;
    }

    static video_ads_reset_progressive_response VideoReset(EconomyState s)
    {
        video_ads_reset_progressive_response response = new video_ads_reset_progressive_response { placement = video_ads_reset_progressive_response.placement_id.placement_progressiveReward };
        if (s.VideoResetAt > DateTime.UtcNow)
        {
            response.result = video_ads_reset_progressive_response.video_result_id.video_failed;
        }
        else
        {
            s.Video.prize_index = 1;
            s.Video.given_items.Clear();
            s.Video.cooldown = -1;
            s.VideoResetAt = DateTime.MaxValue;
            response.result = video_ads_reset_progressive_response.video_result_id.video_success;
        }
        response.video_ads_data = new video_ads { video_progressive_reward_data = VideoData(s) };
        return response;
    }
    #endregion

    #region Lucky shot
    // The prizes of a set ("daily_free" for the free shot; the first other set for paid shots), one per disc.
    static List<item_won> PrizeList(bool premium)
    {
        var set = premium ? Rows("luckyShotPrizes").FirstOrDefault(r => Get(r, "PrizeTag") != "daily_free") : Row("luckyShotPrizes", "PrizeTag", "daily_free");
        List<item_won> prizes = new List<item_won>();
        if (set == null)
        {
            return prizes;
        }
        string[] types = Get(set, "PrizesType").Split(',');
        int[] amounts = Ints(set, "PrizesAmount");
        for (int i = 0; i < types.Length && i < amounts.Length; i++)
        {
            int bagId;
            if (int.TryParse(types[i], out bagId))
            {
                prizes.Add(new item_won { items_id = bagId, quantity = 1 });
            }
            else
            {
                prizes.Add(new item_won { items_id = types[i].ToLower() == "coins" ? SoftId : HardId, quantity = amounts[i] });
            }
        }
        return prizes;
    }

    static int PrizeSetId(bool premium)
    {
        var set = premium ? Rows("luckyShotPrizes").FirstOrDefault(r => Get(r, "PrizeTag") != "daily_free") : Row("luckyShotPrizes", "PrizeTag", "daily_free");
        return set != null ? Int(set, "PrizeSetID") : 0;
    }

    static lucky_shot_status LuckyStatus(EconomyState s, int area, List<item_won> items)
    {
        DateTime now = DateTime.UtcNow;
        return new lucky_shot_status
        {
            free_shot_available = s.FreeShotAt <= now,
            seconds_to_free_shot = (int)Math.Ceiling(Math.Max(0, (s.FreeShotAt - now).TotalSeconds)),
            free_prize_set_id = PrizeSetId(false),
            prize_set_id = PrizeSetId(true),
            won_prizes = new List<int>(s.LuckyWon),
            has_badge = s.FreeShotAt <= now,
            last_area = area,
            items_won = items
        };
    }

    // A shot takes the free shot (once a day) or one the player owns (the client takes it from its
    // count when it plays it); its disc wins its prize, each premium prize once.
    static lucky_shot_status LuckyShot(User user, EconomyState s, lucky_shot_request shot)
    {
        List<item_won> items = new List<item_won>();
        if (!shot.shot)
        {
            return LuckyStatus(s, -1, items);
        }
        if (shot.free)
        {
            if (s.FreeShotAt > DateTime.UtcNow)
            {
                return LuckyStatus(s, -1, items);
            }
            s.FreeShotAt = DateTime.UtcNow + FreeShotInterval;
        }
        else
        {
            if (Owned(s, LuckyShotId) <= 0)
            {
                return LuckyStatus(s, -1, items);
            }
            s.Products[LuckyShotId]--;
            if (shot.area < 0 || shot.area >= s.LuckyWon.Count || s.LuckyWon[shot.area] == 1)
            {
                return LuckyStatus(s, -1, items);
            }
            s.LuckyWon[shot.area] = 1;
        }
        List<item_won> prizes = PrizeList(!shot.free);
        if (shot.area >= 0 && shot.area < prizes.Count)
        {
            item_won prize = prizes[shot.area];
            var bag = Row("bagsList", "id", prize.items_id.ToString()) ?? Row("timedBagsList", "id", prize.items_id.ToString());
            if (bag != null)
            {
                items.Add(prize);
                items.AddRange(DrawItems(user, s, Int(bag, "itemsNumber"), true));
            }
            else
            {
                Grant(user, s, prize.items_id, prize.quantity);
                items.Add(prize);
            }
        }
        return LuckyStatus(s, shot.area, items);
    }
    #endregion
}
