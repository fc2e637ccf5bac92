// Served path tails (fields read -> answer):
//  user/updateUserStatus            device_id, any status fields (or delete_flg alone) -> UserStatus
//  user/loadUserStatusJewel12c      device_id -> UserStatusItems
//  user/updateCatStatus2            device_id, cat_state
//  user/update{House,Bowl,Trim,Frool,Curtain,Food,Wall,Window,Mat,Dangle,Toy}Status  device_id, <prefix><n>_1
//  history/insertUserLogin, insertUserAction, insertUserItems   logged; insertUserAction2 -> CatGetData
//  battle/loadRankingList, loadStarRankingList -> RankList
//  battle/LoadCurrentEvent, LoadEventRewards, LoadEventUserRank, insertEventUserScore; battle/loadDateTime -> {dateTime, eof}
//  device/loadChangeCode -> ChangeCode; device/executeDeviceChange -> IsComplete
//  user/loadIncentiveFlgResource, loadAdStatus, loadAdStatusById, loadProductInfo; referrer/loadAdReferrerType
//  user/getFBInvitedFriendIdList, user/insertUserFBInvitation, facebook/insertFacebook; line/sendMessage
//  RewardService: user/check_new_status, submit_reward_all, get_appli_list, insert_install_info

namespace GameServerStub {
	using System;
	using System.Collections.Generic;
	using System.Globalization;
	using System.Linq;
	using System.Text.Json;
	using System.Text.Json.Nodes;
	using System.Text.RegularExpressions;

	static class Routes {
		const string Time = "yyyy-MM-dd HH:mm:ss";
		const string Day = "yyyy-MM-dd";

		public static readonly Dictionary<string, Func<Req, JsonObject>> Table = new Dictionary<string, Func<Req, JsonObject>> {
			["user/updateUserStatus"] = UpdateUserStatus,
			["user/loadUserStatusJewel12c"] = LoadUserStatus,
			["user/updateCatStatus2"] = UpdateCats,
			["user/updateHouseStatus"] = r => UpdateFurniture(r, "h1Array"),
			["user/updateBowlStatus"] = r => UpdateFurniture(r, "b1Array"),
			["user/updateTrimStatus"] = r => UpdateFurniture(r, "t1Array"),
			["user/updateFroolStatus"] = r => UpdateFurniture(r, "f1Array"),
			["user/updateCurtainStatus"] = r => UpdateFurniture(r, "ct1Array"),
			["user/updateFoodStatus"] = r => UpdateFurniture(r, "fd1Array"),
			["user/updateWallStatus"] = r => UpdateFurniture(r, "w1Array"),
			["user/updateWindowStatus"] = r => UpdateFurniture(r, "wd1Array"),
			["user/updateMatStatus"] = r => UpdateFurniture(r, "m1Array"),
			["user/updateDangleStatus"] = r => UpdateFurniture(r, "d1Array"),
			["user/updateToyStatus"] = r => UpdateFurniture(r, "to1Array"),
			["history/insertUserLogin"] = r => Log(r, "login"),
			["history/insertUserAction"] = InsertUserAction,
			["history/insertUserAction2"] = InsertUserAction2,
			["history/insertUserItems"] = r => Log(r, "items"),
			["battle/loadRankingList"] = LoadRankingList,
			["battle/loadStarRankingList"] = LoadStarRankingList,
			["battle/LoadCurrentEvent"] = LoadCurrentEvent,
			["battle/LoadEventRewards"] = LoadEventRewards,
			["battle/LoadEventUserRank"] = LoadEventUserRank,
			["battle/insertEventUserScore"] = InsertEventUserScore,
			["battle/loadDateTime"] = r => new JsonObject { ["dateTime"] = r.Now.ToString(Time), ["eof"] = true },
			["device/loadChangeCode"] = LoadChangeCode,
			["device/executeDeviceChange"] = ExecuteDeviceChange,
			["user/loadIncentiveFlgResource"] = LoadIncentive,
			["user/loadAdStatus"] = r => LoadAdStatus(r, null),
			["user/loadAdStatusById"] = r => LoadAdStatus(r, r.Get("id")),
			["user/loadProductInfo"] = LoadProductInfo,
			["referrer/loadAdReferrerType"] = LoadAdReferrerType,
			["user/getFBInvitedFriendIdList"] = r => new JsonObject { ["id_list"] = Strings(r.Device().invited), ["eof"] = true },
			["user/insertUserFBInvitation"] = r => Invite(r, r.Opt("friend_identity") ?? r.Get("request_id")),
			["facebook/insertFacebook"] = InsertFacebook,
			["line/sendMessage"] = LineSend,
			["user/check_new_status"] = CheckNewStatus,
			["user/submit_reward_all"] = SubmitRewardAll,
			["user/get_appli_list"] = GetAppliList,
			["user/insert_install_info"] = InsertInstallInfo,
		};

		static JsonObject Ok() {
			return new JsonObject { ["status"] = true, ["eof"] = true };
		}

		// ---- status, restore, delete flag ----

		static JsonObject UpdateUserStatus(Req r) {
			var d = r.Device();
			bool first = d.userId == 0;
			if (first) Register(r, d);
			if (r.Form.ContainsKey("delete_flg")) {
				d.deleteFlg = r.Int("delete_flg");
			} else if (d.deleteFlg == 0) {
				// a device whose data went to another one keeps nothing it posts until it has reloaded
				foreach (var kv in r.Form) {
					if (kv.Key != "device_id") d.status[kv.Key] = kv.Value;
				}
				d.statusTime = r.Now.ToString(Time);
			}
			r.Server.Save(d);
			var o = new JsonObject { ["user_id"] = d.userId, ["deviceId"] = d.id };
			for (int i = 1; i <= 5; i++) o["user_state0" + i] = Status(d, "user_state0" + i) ?? "";
			o["resistered_id"] = d.registeredId;
			o["delete_flg"] = d.deleteFlg;
			o["isFirst"] = first ? 1 : 0;
			o["status"] = true;
			o["eof"] = true;
			return o;
		}

		static void Register(Req r, Device d) {
			var all = r.Server.All();
			d.userId = all.Select(x => x.userId).DefaultIfEmpty(0).Max() + 1;
			do d.registeredId = Code(10); while (all.Any(x => x.registeredId == d.registeredId));
		}

		static string Code(int length) {
			const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
			var c = new char[length];
			for (int i = 0; i < length; i++) c[i] = chars[Random.Shared.Next(chars.Length)];
			return new string(c);
		}

		static string Status(Device d, string key) {
			return d.status.TryGetValue(key, out var v) ? v : null;
		}

		static JsonObject LoadUserStatus(Req r) {
			var d = r.Device();
			var o = new JsonObject {
				["userAchieve"] = Status(d, "user_achieve"),
				["userItems"] = Status(d, "user_items"),
				["userEvent"] = Status(d, "user_event"),
				["status"] = d.userId != 0,
			};
			var cats = new JsonArray();
			foreach (var cat in (d.cats ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries)) {
				// name_st01_st02_st03_st04_st05_no_useFlag; the name may itself hold '_'
				var p = cat.Split('_');
				if (p.Length < 8) continue;
				int n = p.Length - 7;
				int At(int i) => int.TryParse(p[n + i], out int v) ? v : 0;
				cats.Add(new JsonObject {
					["name"] = string.Join("_", p.Take(n)),
					["st01"] = At(0), ["st02"] = At(1), ["st03"] = At(2), ["st04"] = At(3), ["st05"] = At(4),
					["no"] = At(5), ["useFlag"] = At(6),
				});
			}
			o["userCats"] = cats;
			foreach (var kv in d.furniture) o[kv.Key] = new JsonArray(kv.Value.Select(v => (JsonNode)v).ToArray());
			o["eof"] = true;
			return o;
		}

		static JsonObject UpdateCats(Req r) {
			var d = r.Device();
			d.cats = r.Form.TryGetValue("cat_state", out var v) ? v : throw new BadRequest();
			r.Server.Save(d);
			return Ok();
		}

		static readonly Regex ItemKey = new Regex(@"^[A-Za-z]+(\d+)_1$");

		// fields <prefix><item no>_1 = use flag + 1 ("-1": not owned), kept as one array per category
		static JsonObject UpdateFurniture(Req r, string array) {
			var d = r.Device();
			var items = new SortedDictionary<int, int>();
			foreach (var kv in r.Form) {
				var m = ItemKey.Match(kv.Key);
				if (m.Success && int.TryParse(kv.Value, out int v)) items[int.Parse(m.Groups[1].Value)] = v;
			}
			var a = Enumerable.Repeat(-1, items.Count == 0 ? 0 : items.Keys.Max()).ToArray();
			foreach (var kv in items) if (kv.Key > 0) a[kv.Key - 1] = kv.Value;
			d.furniture[array] = a;
			r.Server.Save(d);
			return Ok();
		}

		// ---- logs ----

		static Device AddLog(Req r, string kind) {
			var d = r.Device();
			var e = new Dictionary<string, string>(r.Form) { ["log"] = kind, ["time"] = r.Now.ToString(Time) };
			e.Remove("device_id");
			d.log.Add(e);
			return d;
		}

		static JsonObject Log(Req r, string kind) {
			r.Server.Save(AddLog(r, kind));
			return Ok();
		}

		// category 4 is a cleared normal stage: its score (user_state03) counts for the world ranking
		static JsonObject InsertUserAction(Req r) {
			var d = AddLog(r, "action");
			if (r.Opt("action_category") == "4") {
				string day = r.Now.ToString(Day), stage = r.Get("action_state01");
				if (!d.scores.TryGetValue(day, out var best)) d.scores[day] = best = new Dictionary<string, int>();
				int score = r.Int("user_state03");
				if (!best.TryGetValue(stage, out int old) || score > old) best[stage] = score;
			}
			r.Server.Save(d);
			return Ok();
		}

		// a cat or furniture got: the answer names what was got, so the game marks it owned
		static JsonObject InsertUserAction2(Req r) {
			r.Server.Save(AddLog(r, "action2"));
			var o = new JsonObject();
			foreach (var k in new[] { "action_state01", "action_state02", "action_state03", "user_state01", "user_state02", "user_state03", "user_state04", "user_state05" }) o[k] = r.Int(k);
			return o;
		}

		// ---- rankings ----

		static JsonObject RankList(Req r, List<(Device d, int point, string time)> rows) {
			var self = r.Get("device_id");
			rows = rows.Where(x => x.point > 0).OrderByDescending(x => x.point).ThenBy(x => x.time, StringComparer.Ordinal).ToList();
			var list = new JsonArray();
			int selfRank = 0;
			for (int i = 0; i < rows.Count; i++) {
				int rank = 1 + rows.Count(x => x.point > rows[i].point);
				if (rows[i].d.id == self) selfRank = rank;
				if (i < 100) list.Add(new JsonObject {
					["rankNo"] = rank, ["point"] = rows[i].point, ["userName"] = Status(rows[i].d, "user_name") ?? "",
					["countryCode"] = Status(rows[i].d, "country_code") ?? "", ["insertTime"] = rows[i].time ?? "",
				});
			}
			return new JsonObject { ["rankList"] = list, ["selfRank"] = selfRank };
		}

		// period 0: all days, 1: today, 2: yesterday; the point is the sum of the best score of each stage
		static JsonObject LoadRankingList(Req r) {
			int period = r.Int("period");
			string today = r.Now.ToString(Day), yesterday = r.Now.AddDays(-1).ToString(Day);
			var rows = r.Server.All().Select(d => {
				var days = d.scores.Where(kv => period == 0 || kv.Key == (period == 1 ? today : yesterday)).ToList();
				int point = days.SelectMany(kv => kv.Value).GroupBy(kv => kv.Key).Sum(g => g.Max(kv => kv.Value));
				return (d, point, days.Select(kv => kv.Key).DefaultIfEmpty("").Max());
			}).ToList();
			return RankList(r, rows);
		}

		static JsonObject LoadStarRankingList(Req r) {
			return RankList(r, r.Server.All().Select(d => (d, int.TryParse(Status(d, "user_state04"), out int s) ? s : 0, d.statusTime)).ToList());
		}

		// ---- events ----

		static bool Within(JsonNode row, string from, string to, DateTime now) {
			return !(Date(row?[from]) > now) && !(Date(row?[to]) < now);
		}

		static DateTime? Date(JsonNode n) {
			return n != null && DateTime.TryParse(n.ToString(), CultureInfo.InvariantCulture, DateTimeStyles.None, out var t) ? t : (DateTime?)null;
		}

		static JsonNode CurrentEvent(Req r) {
			return r.List("events").FirstOrDefault(e => Within(e, "eventStartDatetime", "eventEndDatetime", r.Now));
		}

		const string EventSpec = "eventId $eventName rankingType01 rankingType02 rankingType03 $eventStartDatetime $eventEndDatetime $ttlStartDatetime $ttlEndDatetime "
			+ "$description01 $description02 $description03 rewardFlag activeFlag $eventNameEn $description01En $description02En $description03En eventState01 eventState02 eventState03 eventState04";

		static JsonObject LoadCurrentEvent(Req r) {
			var d = r.Device();
			var e = CurrentEvent(r);
			string id = e?["eventId"]?.ToString();
			return new JsonObject {
				["EventInfoBean"] = e == null ? null : Pick(e, EventSpec),
				["EventInfoBean2"] = null,
				["eventUserValue01"] = id != null && d.eventScores.TryGetValue(id, out int v) ? v : 0,
				["isTtlStart"] = e != null && Within(e, "ttlStartDatetime", "ttlEndDatetime", r.Now) ? 1 : 0,
				["marketURL"] = r.Settings["marketURL"]?.ToString() ?? "",
				["marketURLiOS"] = r.Settings["marketURLiOS"]?.ToString() ?? "",
			};
		}

		static JsonObject LoadEventRewards(Req r) {
			r.Get("device_id");
			string id = r.Get("event_id");
			var rows = r.List("eventRewards").Where(x => x?["eventId"]?.ToString() == id)
				.Select(x => (JsonNode)Pick(x, "id $eventId rankingCatId rankingStatus01 ptNeededStart ptNeededEnd presentCatId presentId presentVolume $description $descriptionEn")).ToArray();
			// an event with no rewards has no list
			return new JsonObject { ["EventRewardBeanList"] = rows.Length > 0 ? new JsonArray(rows) : null };
		}

		static JsonObject LoadEventUserRank(Req r) {
			string self = r.Get("device_id"), id = r.Get("event_id");
			var rows = r.Server.All().Where(d => d.eventScores.TryGetValue(id, out int v) && v > 0)
				.OrderByDescending(d => d.eventScores[id]).ThenBy(d => d.eventTimes.GetValueOrDefault(id), StringComparer.Ordinal).ToList();
			JsonObject Row(Device d, int rank) => new JsonObject {
				["deviceId"] = d.id, ["userRank"] = rank, ["userName"] = Status(d, "user_name") ?? "", ["countryCode"] = Status(d, "country_code") ?? "",
				["updateDatetime"] = d.eventTimes.GetValueOrDefault(id) ?? "", ["userValue"] = d.eventScores[id],
			};
			var list = new JsonArray();
			JsonObject mine = null;
			for (int i = 0; i < rows.Count; i++) {
				int rank = 1 + rows.Count(x => x.eventScores[id] > rows[i].eventScores[id]);
				if (i < 100) list.Add(Row(rows[i], rank));
				if (rows[i].id == self) mine = Row(rows[i], rank);
			}
			// a device with no score has no own entry
			return new JsonObject { ["SelfUserRankDto"] = mine, ["EventUserRankDtoList"] = list };
		}

		// the score is the best (or, for an accumulation event, the running total) of the current event
		static JsonObject InsertEventUserScore(Req r) {
			var d = r.Device();
			int score = int.TryParse(r.Get("user_value01"), out int s) ? s : throw new BadRequest();
			string id = CurrentEvent(r)?["eventId"]?.ToString() ?? throw new BadRequest();
			if (!d.eventScores.TryGetValue(id, out int old) || score >= old) {
				d.eventScores[id] = score;
				d.eventTimes[id] = r.Opt("login_datetime") ?? r.Now.ToString(Time);
			}
			r.Server.Save(d);
			return Ok();
		}

		// ---- device change ----

		static JsonObject LoadChangeCode(Req r) {
			var d = r.Device();
			if (d.userId == 0) throw new BadRequest();
			var all = r.Server.All();
			do d.changeCode = Code(8); while (all.Any(x => x.changeCode == d.changeCode && x.id != d.id));
			double hours = r.Settings["changeCodeHours"]?.GetValue<double>() ?? 72;
			d.changeExpiry = r.Now.AddHours(hours).ToString(Time);
			r.Server.Save(d);
			return new JsonObject { ["newDeviceChangeCode"] = d.changeCode, ["expirationDatetime"] = d.changeExpiry, ["eof"] = true };
		}

		// errorCode 1: no such invitation code / wrong change code, 2: the change code has expired
		static JsonObject ExecuteDeviceChange(Req r) {
			var d = r.Device();
			string invitation = r.Get("invitation_code").Trim(), change = r.Get("change_code").Trim();
			var old = r.Server.All().FirstOrDefault(x => string.Equals(x.registeredId, invitation, StringComparison.OrdinalIgnoreCase));
			int error = 0;
			if (old == null || old.id == d.id || old.changeCode == null || !string.Equals(old.changeCode, change, StringComparison.OrdinalIgnoreCase)) error = 1;
			else if (Date(old.changeExpiry) < r.Now) error = 2;
			if (error == 0) {
				// the posting device takes over the old one's data and account; the old one gets a new, empty account
				// and the delete flag, so its next status update makes it reload
				var taken = JsonSerializer.Deserialize<Device>(JsonSerializer.Serialize(old, Json.Store), Json.Store);
				taken.id = d.id;
				taken.changeCode = taken.changeExpiry = null;
				r.Server.Save(taken);
				var left = new Device { id = old.id, deleteFlg = 1 };
				Register(r, left);
				r.Server.Save(left);
			}
			return new JsonObject { ["isComplete"] = error == 0, ["errorCode"] = error, ["eof"] = true };
		}

		// ---- tables from the settings ----

		static JsonObject LoadIncentive(Req r) {
			r.Get("device_id");
			int disp = int.TryParse(r.Get("disp_type"), out int t) ? t : throw new BadRequest();
			var rows = r.List("incentives").Where(x => Int(x?["dispType"]) == disp && Within(x, "startDatetime", "endDatetime", r.Now))
				.Select(x => (JsonNode)Pick(x, "id activeFlg $startDatetime $endDatetime dispType intervalType intervalVolume stateCode textCode isOneTimeOnly incentiveType incentiveVolume $title $message $textOk $textNg $imageName $url"));
			return new JsonObject { ["incentive_list"] = new JsonArray(rows.ToArray()) };
		}

		static JsonObject LoadAdStatus(Req r, string id) {
			r.Get("device_id");
			var rows = r.List("adList").Where(x => id == null || x?["id"]?.ToString() == id)
				.Select(x => (JsonNode)Pick(x, "id appearanceId percentage state01 state02 state03 state04 state05 state06 $string01 $string02"));
			return new JsonObject { ["adList"] = new JsonArray(rows.ToArray()) };
		}

		static JsonObject LoadProductInfo(Req r) {
			r.Get("device_id");
			var o = r.Settings["productInfo"]?.DeepClone() as JsonObject ?? new JsonObject();
			o["status"] = true;
			o["eof"] = true;
			return o;
		}

		static JsonObject LoadAdReferrerType(Req r) {
			r.Get("device_id");
			var rows = r.List("referrerTypes").Select(x => (JsonNode)new JsonObject { ["referrerType"] = Int(x) });
			return new JsonObject { ["referrerTypeList"] = new JsonArray(rows.ToArray()) };
		}

		// ---- Facebook, LINE ----

		static JsonObject Invite(Req r, string ids) {
			var d = r.Device();
			foreach (var id in ids.Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
				if (!d.invited.Contains(id, StringComparer.OrdinalIgnoreCase)) d.invited.Add(id);
			}
			r.Server.Save(d);
			return Ok();
		}

		static JsonObject InsertFacebook(Req r) {
			var d = r.Device();
			d.facebookId = r.Get("facebook_id");
			r.Server.Save(d);
			return r.Opt("request_id") != null ? Invite(r, r.Opt("request_id")) : Ok();
		}

		// count of this device's sends of this type today, this one included
		static JsonObject LineSend(Req r) {
			var d = r.Device();
			string key = r.Int("type_id") + " " + r.Now.ToString(Day);
			d.lineSends[key] = d.lineSends.GetValueOrDefault(key) + 1;
			r.Server.Save(d);
			return new JsonObject { ["count"] = d.lineSends[key], ["eof"] = true };
		}

		// ---- offer wall (RewardService) ----

		// the wall's apps other than the posting app, not yet rewarded to this device
		static List<JsonNode> Apps(Req r, Device d) {
			string own = r.Get("package_name");
			return r.List("offerWall").Where(a => a?["pckg_name"]?.ToString() != own && !d.claimed.Contains(Int(a["app_id"]))).ToList();
		}

		static JsonObject CheckNewStatus(Req r) {
			var d = r.Device();
			var apps = Apps(r, d);
			bool news = apps.Any(a => !d.seen.Contains(Int(a["app_id"])) || d.installs.ContainsKey(a["pckg_name"]?.ToString() ?? ""));
			return new JsonObject { ["status"] = news, ["list_size"] = apps.Count };
		}

		static JsonObject GetAppliList(Req r) {
			var d = r.Device();
			var list = new JsonArray();
			foreach (var a in Apps(r, d)) {
				var o = Pick(a, "app_id $name_jp $name_en $desc_jp $desc_en $icon_path $market_url push_type $pckg_name");
				o["install_date"] = d.installs.GetValueOrDefault(a["pckg_name"]?.ToString() ?? "") ?? "";
				list.Add(o);
				if (!d.seen.Contains(Int(a["app_id"]))) d.seen.Add(Int(a["app_id"]));
			}
			r.Server.Save(d);
			return new JsonObject { ["app_list"] = list };
		}

		// rewards every installed, unrewarded app of the wall
		static JsonObject SubmitRewardAll(Req r) {
			var d = r.Device();
			var list = new JsonArray();
			foreach (var a in Apps(r, d).Where(a => d.installs.ContainsKey(a["pckg_name"]?.ToString() ?? ""))) {
				d.claimed.Add(Int(a["app_id"]));
				list.Add(new JsonObject { ["app_id"] = Int(a["app_id"]), ["push_type"] = Int(a["push_type"]) });
			}
			r.Server.Save(d);
			return new JsonObject { ["reward_list"] = list };
		}

		// an app of the wall reports its first start on this device
		static JsonObject InsertInstallInfo(Req r) {
			var d = r.Device();
			string package = r.Get("package_name");
			if (!d.installs.ContainsKey(package)) d.installs[package] = r.Now.ToString(Time);
			r.Server.Save(d);
			return Ok();
		}

		// ---- helpers ----

		static JsonArray Strings(IEnumerable<string> items) {
			return new JsonArray(items.Select(s => (JsonNode)s).ToArray());
		}

		static int Int(JsonNode n) {
			if (n is JsonValue v) {
				if (v.TryGetValue(out int i)) return i;
				if (v.TryGetValue(out double f)) return (int)f;
				if (v.TryGetValue(out bool b)) return b ? 1 : 0;
				if (v.TryGetValue(out string s) && int.TryParse(s, out i)) return i;
			}
			return 0;
		}

		// copies the named fields of a settings row with the JSON types the game's reply class has:
		// "$name" a string, "name" an int; absent fields are left out
		static JsonObject Pick(JsonNode row, string spec) {
			var o = new JsonObject();
			foreach (var f in spec.Split(' ')) {
				string name = f.TrimStart('$');
				var v = row?[name];
				if (v == null) continue;
				o[name] = f[0] == '$' ? (JsonNode)v.ToString() : Int(v);
			}
			return o;
		}
	}
}
