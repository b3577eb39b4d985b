/*
 * Exercises the game's library classes directly: the CRC, AES and MessagePack helpers in
 * ConfigurationUtility and BoxingPacker, the EncryptionSBox table, the configuration tables a
 * booted game loads, rewards and cost checks, GameManager helpers, the ground focus and the
 * resource loader. Tests that touch the engine first call Engine.Reset or Boot.Game and advance
 * frames with Engine.Step. Application paths and Debug.logHandler are static, so some tests set
 * them back in finally blocks. Expected table values are read from the shipped Xml files through
 * Rows, so the checks follow the data rather than fixed numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Linq;
using MsgPack;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The library parts and public calls of the game, through its own classes.
public class LibraryTests
{
	/// <summary>
	/// An empty behaviour whose only use is to give a GameObject something to run a coroutine on,
	/// as the TweenColor test does.
	/// </summary>
	class Host : MonoBehaviour { }

	/// <summary>
	/// Routes every Debug line into a new list and returns it; the handler stays in place until the
	/// caller sets Debug.logHandler back to null.
	/// </summary>
	static List<string> CaptureLog()
	{
		List<string> lines = new List<string>();
		Debug.logHandler = lines.Add;
		return lines;
	}

	// Rows of an Xml table as shipped (Assets/Resources/Xml).
	static List<XElement> Rows(string table)
	{
		// Loads the whole table file under dataPath/Resources/Xml and returns the root's children,
		// one element per row; a missing file throws from XDocument.Load.
		return XDocument.Load(Path.Combine(Application.dataPath, "Resources", "Xml", table + ".xml")).Root.Elements().ToList();
	}

	[Fact]
	public void CrcTest_LogsDeviceIdAndItsCrc32()
	{
		// The common CRC-32 check: the ASCII digits 123456789 must hash to this value before the
		// component itself is tested.
		Assert.Equal(0xCBF43926u, CRC32.Crc32.GetStreamCRC32(new MemoryStream(Encoding.ASCII.GetBytes("123456789"))));
		Engine.Reset();
		// The log is captured before CrcTest is added, so nothing it writes during the single step
		// is missed.
		List<string> log = CaptureLog();
		try
		{
			new GameObject("crc").AddComponent<CrcTest>();
			Engine.Step();
		}
		finally { Debug.logHandler = null; }
		string id = SystemInfo.deviceUniqueIdentifier;
		// The expected hash is recomputed over the UTF-8 bytes of the device id and cast to int,
		// so a hash above int.MaxValue is expected as a negative number.
		int crc = (int)System.IO.Hashing.Crc32.HashToUInt32(Encoding.UTF8.GetBytes(id));
		// Exactly these two lines in this order, so any other Debug output from CrcTest fails the
		// test.
		Assert.Equal(new[] { id, crc.ToString() }, log);
	}

	// The output is padded to whole blocks; all 17 bytes of a 17-byte input come back.
	[Theory]
	[InlineData(4)]
	[InlineData(16)]
	[InlineData(17)]
	public void Aes_RoundTripsWithZeroPadding(int n)
	{
		// Bytes 1 to n, none of them zero, so zero padding can be told apart from the data after
		// decryption.
		byte[] data = Enumerable.Range(1, n).Select(i => (byte)i).ToArray();
		byte[] enc = ConfigurationUtility.AESEncrypt(data, ConfigurationUtility.ivByte, AllConfDataHandleScript.dataKey);
		// Worked lengths: n=4 gives 16, n=16 gives 32 (a whole extra block even when the input
		// fills one), n=17 gives 32.
		Assert.Equal((n / 16 + 1) * 16, enc.Length);
		Assert.NotEqual(data, enc.Take(n));
		byte[] dec = ConfigurationUtility.AESDecrypt(enc, ConfigurationUtility.ivByte, AllConfDataHandleScript.dataKey);
		// Decryption returns the padded length, not n, so the caller has to know the real length;
		// the padding bytes come back as zeros.
		Assert.Equal(enc.Length, dec.Length);
		Assert.Equal(data, dec.Take(n));
		Assert.All(dec.Skip(n), b => Assert.Equal(0, b));
	}

	[Fact]
	public void IntToByte_IsOneBlockAndByteToIntReadsItBack()
	{
		// int.MinValue covers the sign bit; each value must fill exactly one 16-byte block and
		// read back unchanged.
		foreach (int v in new[] { int.MinValue, 123456789 })
		{
			byte[] b = ConfigurationUtility.IntToByte(v);
			Assert.Equal(16, b.Length);
			Assert.Equal(v, ConfigurationUtility.ByteToInt(b));
		}
	}

	// The level files' way: packed, encrypted with dataKey, under streamingAssetsPath.
	[Fact]
	public void WriteConfigServer_LoadConfig_RoundTripsThroughStreamingAssets()
	{
		Application.dataPath = Boot.NewDataDir();
		try
		{
			// The folder is made here before WriteConfigServer writes t.conf into it; the finally
			// block sets dataPath back to null.
			Directory.CreateDirectory(Application.streamingAssetsPath);
			// One part sets a position, an enum type and a jump length, the other a monsterId, so
			// the round trip covers several field kinds.
			List<TheScenePart> parts = new List<TheScenePart>
			{
				new TheScenePart { name = "road", posititon = new Vector3(2, 0, 40), typeItem = Item.TypeItem.portal, itemJumpLength = 1.5f },
				new TheScenePart { name = "prop_coin", monsterId = 3 },
			};
			ConfigurationUtility.WriteConfigServer("t.conf", parts);
			byte[] file = File.ReadAllBytes(Path.Combine(Application.streamingAssetsPath, "t.conf"));
			// The file is whole AES blocks and the plain name does not appear in it, which shows
			// the packed data was encrypted.
			Assert.Equal(0, file.Length % 16);
			Assert.DoesNotContain("prop_coin", Encoding.UTF8.GetString(file));

			List<TheScenePart> back = new List<TheScenePart>();
			// Read back from GetLogicAssetBundlePath with the same dataKey; order and every field
			// set above must survive.
			ConfigurationUtility.LoadConfig(ref back, "t.conf", ConfigurationUtility.GetLogicAssetBundlePath(), AllConfDataHandleScript.dataKey);
			Assert.Equal(new[] { "road", "prop_coin" }, back.Select(p => p.name));
			Assert.Equal(new Vector3(2, 0, 40), back[0].posititon);
			Assert.Equal(Item.TypeItem.portal, back[0].typeItem);
			Assert.Equal(1.5f, back[0].itemJumpLength);
			Assert.Equal(3, back[1].monsterId);
		}
		finally { Application.dataPath = null; }
	}

	// The user data's way: under persistentDataPath with the device key; another key cannot read it.
	[Fact]
	public void WriteConfigBack_LoadConfig_NeedsTheSameKey()
	{
		Application.persistentDataPath = Boot.NewDataDir();
		// A 16-character key, the same length as the wrong key below, so the failure there comes
		// from the key's value and not its length.
		string key = SystemInfo.deviceUniqueIdentifier.Substring(0, 16);
		AllPlayerDataHandleScript saved = new AllPlayerDataHandleScript();
		saved.playerData.Set_gold(77);
		saved.playerData.Set_NewbieGuide(true);
		// Gold, the newbie flag and playerState cover an int, a bool and an enum in the saved
		// data.
		saved.Set_playerState(AllPlayerDataHandleScript.PlayerState.Run);
		ConfigurationUtility.WriteConfigBack("u.conf", saved, key);

		AllPlayerDataHandleScript back = new AllPlayerDataHandleScript();
		ConfigurationUtility.LoadConfig(ref back, "u.conf", ConfigurationUtility.GetConfigPath(), key);
		Assert.Equal(77, back.playerData.gold);
		Assert.True(back.playerData.newbieGuide);
		Assert.Equal(AllPlayerDataHandleScript.PlayerState.Run, back.playerState);

		AllPlayerDataHandleScript other = new AllPlayerDataHandleScript();
		// ThrowsAny accepts CryptographicException or any subclass of it.
		Assert.ThrowsAny<CryptographicException>(() => ConfigurationUtility.LoadConfig(ref other, "u.conf", ConfigurationUtility.GetConfigPath(), "AnotherKey123456"));
	}

	[Fact]
	public void MsgUnpack_FalseOnBadDataAndKeepsT()
	{
		// good is a packed two-element list; the bad inputs are empty, the single byte 0xc1 that
		// MessagePack never uses, a cut-off prefix of good, and a packed string of the wrong type.
		byte[] good = new ObjectPacker().Pack(new List<int> { 1, 2 });
		foreach (byte[] bad in new[] { new byte[0], new byte[] { 0xc1 }, good.Take(2).ToArray(), new ObjectPacker().Pack("text") })
		{
			List<int> t = new List<int> { 9 };
			List<int> before = t;
			// On failure MsgUnpack returns false and leaves the ref argument pointing at the same
			// list, so existing data survives a bad message.
			Assert.False(ConfigurationUtility.MsgUnpack(ref t, bad));
			Assert.Same(before, t);
		}
		// Starting from null shows that success assigns a new list rather than filling an old one.
		List<int> ok = null;
		Assert.True(ConfigurationUtility.MsgUnpack(ref ok, good));
		Assert.Equal(new[] { 1, 2 }, ok);
	}

	// Numbers come back boxed by their encoded width (the packer writes the smallest form).
	[Fact]
	public void BoxingPacker_PacksAndUnpacksBoxedValuesArraysAndMaps()
	{
		BoxingPacker bp = new BoxingPacker();
		// Integers of growing width with a long past the int range, then bools, null, both
		// floating types, a byte and a short.
		object[] values = { 5, -5, 300, -70000, 5000000000L, true, false, null, 1.5f, 2.25d, (byte)7, (short)-2 };
		object[] back = (object[])bp.Unpack(bp.Pack(values));
		Assert.Equal(values.Length, back.Length);
		// Convert.ToInt64 makes the check indifferent to which boxed integer type each came back
		// as, since the smallest encoding decides it.
		Assert.Equal(new long[] { 5, -5, 300, -70000, 5000000000L }, back.Take(5).Select(Convert.ToInt64));
		// Floats stay float and doubles stay double, so these compare as exact boxed objects.
		Assert.Equal(new object[] { true, false, null, 1.5f, 2.25d }, back.Skip(5).Take(5));
		Assert.Equal(7L, Convert.ToInt64(back[10]));
		Assert.Equal(-2L, Convert.ToInt64(back[11]));

		// A Hashtable packs as a map and comes back as Dictionary<object, object>; its int[] value
		// comes back as object[].
		Dictionary<object, object> map = (Dictionary<object, object>)bp.Unpack(bp.Pack(new Hashtable { { 1, new[] { 2, 3 } } }));
		Assert.Equal(new object[] { 2, 3 }, (object[])map[1]);
		// An array of KeyValuePair is a map too.
		map = (Dictionary<object, object>)bp.Unpack(bp.Pack(new[] { new KeyValuePair<int, bool>(4, true) }));
		Assert.Equal(true, map[4]);
		// A string, alone or inside a map, comes back as its UTF-8 raw bytes.
		map = (Dictionary<object, object>)bp.Unpack(bp.Pack(new Hashtable { { 1, "é" } }));
		Assert.Equal(Encoding.UTF8.GetBytes("é"), map[1]);

		// Pack(Stream) writes at the stream's position and leaves it open.
		MemoryStream strm = new MemoryStream();
		// A nil byte first, so the packed 1 must land after it at index 1.
		strm.WriteByte(0xc0);
		bp.Pack(strm, 1);
		Assert.Equal(new byte[] { 0xc0, 1 }, strm.ToArray());
		// Unpack(buffer, offset, count) reads only the one byte at index 1.
		Assert.Equal(1, bp.Unpack(strm.ToArray(), 1, 1));

		// A char and an arbitrary class, even inside an array, are not packable; empty input and
		// an array header for two items with only one present are format errors.
		Assert.Throws<NotSupportedException>(() => bp.Pack('c'));
		Assert.Throws<NotSupportedException>(() => bp.Pack(new object[] { new Version() }));
		Assert.Throws<FormatException>(() => bp.Unpack(new byte[0]));
		Assert.Throws<FormatException>(() => bp.Unpack(new byte[] { 0x92, 1 }));
	}

	[Fact]
	public void EncryptionSBox_SwithTableNeeds128BytesAndEDcrptMapsThroughTheTable()
	{
		EncryptionSBox box = new EncryptionSBox();
		// update_stable copies old_table into Stable: equal contents but a separate array, so
		// later swaps change Stable and leave old_table alone.
		box.update_stable();
		Assert.Equal(box.old_table, box.Stable);
		Assert.NotSame(box.old_table, box.Stable);

		byte[] buff = { 0, 1, 255, 7 };
		// Only the first 3 bytes go through the table; the fourth, 7, is left as it was.
		box.EDcrpt(ref buff, 3);
		Assert.Equal(new byte[] { 0x03, 0x3b, 0xfc, 7 }, buff);

		// Pairs of values trade places in the table; equal pairs change nothing.
		byte[] swaps = Enumerable.Repeat((byte)9, 128).ToArray();
		swaps[0] = 0x03;
		swaps[1] = 0x3b;
		// Lengths 0, 127 and 129 (the last padded with a zero byte) are all refused and leave
		// Stable unchanged; only exactly 128 bytes is taken.
		foreach (int len in new[] { 0, 127, 129 })
		{
			box.SwithTable(swaps.Concat(new byte[1]).Take(len).ToArray());
			Assert.Equal(box.old_table, box.Stable);
		}
		// With 128 bytes the entries holding 0x03 and 0x3b trade places, the rest of Stable
		// matches old_table, and old_table still starts with 0x03.
		box.SwithTable(swaps);
		Assert.Equal(new byte[] { 0x3b, 0x03 }, box.Stable.Take(2));
		Assert.Equal(box.old_table.Skip(2), box.Stable.Skip(2));
		Assert.Equal(0x03, box.old_table[0]);
		buff = new byte[] { 0, 1 };
		// EDcrpt now maps through the swapped table, so 0 and 1 give the swapped values.
		box.EDcrpt(ref buff, 2);
		Assert.Equal(new byte[] { 0x3b, 0x03 }, buff);
	}

	// GetDicitonaryData* and GetGameSources: the tables the booted game loaded.
	[Fact]
	public void ConfTables_DataCountFilteredListsCloneAndGameSources()
	{
		// Boot.Game starts the whole game so AllConfDataHandleScript.instance holds the tables
		// loaded from the shipped Xml.
		Boot.Game();
		AllConfDataHandleScript conf = AllConfDataHandleScript.instance;
		List<XElement> rows = Rows("PvePrefab");
		Assert.Equal(rows.Count, conf.GetDicitonaryCount("PvePrefab"));
		XElement second = Rows("PveScene")[1];
		// The lookup uses the row's own id value, so the result is matched by id rather than
		// position.
		PveScene ps = (PveScene)conf.GetDicitonaryData("PveScene", (int)second.Element("id"));
		Assert.Equal((string)second.Element("name"), ps.name);
		Assert.Equal((int)second.Element("hardLevel"), ps.hardLevel);
		Assert.Null(conf.GetDicitonaryData("PveScene", 9999));

		Assert.Equal(rows.Count, conf.GetDicitonaryDataList("PvePrefab").Count);
		// A field name with no value to match returns the whole table.
		Assert.Equal(rows.Count, conf.GetDicitonaryDataList("PvePrefab", "which").Count);
		List<PvePrefab> obs = conf.GetDicitonaryDataList("PvePrefab", "which", 2).Cast<PvePrefab>().ToList();
		Assert.Equal(rows.Count(r => (int)r.Element("which") == 2), obs.Count);
		Assert.All(obs, p => Assert.Equal(2, p.which));
		int num = obs[0].num;
		// A second field and value narrow the first filter; num comes from a real row, so at least
		// that row matches.
		List<object> both = conf.GetDicitonaryDataList("PvePrefab", "which", 2, "num", num);
		Assert.Equal(rows.Count(r => (int)r.Element("which") == 2 && (int)r.Element("num") == num), both.Count);
		Assert.Contains(obs[0], both);
		// A value no row has, or a field the type lacks, gives an empty list rather than an
		// exception.
		Assert.Empty(conf.GetDicitonaryDataList("PvePrefab", "which", 2, "num", -1));
		Assert.Empty(conf.GetDicitonaryDataList("PvePrefab", "nofield", 2));

		List<PveSceneObs> table = conf.GetDicitonaryDataList("PveSceneObs").Cast<PveSceneObs>().ToList();
		// Clone returns new objects with the same values; renaming a copy must not reach the
		// table's object fetched again by id.
		List<PveSceneObs> copy = AllConfDataHandleScript.Clone(table);
		Assert.NotSame(table[0], copy[0]);
		Assert.Equal(table.Select(o => o.name + o.pveSceneId + o.maxLevel), copy.Select(o => o.name + o.pveSceneId + o.maxLevel));
		copy[0].name = "changed";
		Assert.NotEqual("changed", ((PveSceneObs)conf.GetDicitonaryData("PveSceneObs", table[0].id)).name);

		XElement gs = Rows("GameSources")[0];
		int gsId = (int)gs.Element("id");
		Assert.Equal((string)gs.Element("name"), RewardAndCost.GetGameSources(gsId).name);
		Assert.Null(RewardAndCost.GetGameSources(9999));
		// One row for the "type" id, however many fields the reward has.
		List<GameSources> list = RewardAndCost.GetGameSources("{\"type\":" + gsId + ",\"count\":5,\"id\":3}");
		Assert.Equal(gsId, Assert.Single(list).id);
		// An unknown type id gives null for the list form too, not an empty list.
		Assert.Null(RewardAndCost.GetGameSources("{\"type\":9999,\"count\":5}"));
	}

	// Reward: each type adds to its own stock, once.
	[Theory]
	[InlineData(1, "gold")]
	[InlineData(2, "gostJade")]
	[InlineData(3, "equipmentTickets")]
	[InlineData(4, "chips")]
	[InlineData(5, "tryTrain")]
	[InlineData(6, "runBusinessNum")]
	[InlineData(7, "surplusRefresh")]
	[InlineData(8, "scoreLevelAdd")]
	[InlineData(9, "lifeAdd")]
	[InlineData(10, "goldAdd")]
	public void Reward_InBagAddsToItsTypeOnce(int type, string stock)
	{
		// A fresh player state; stocks reads every int property of PlayerData, so the sums catch a
		// reward that also touched another stock.
		AllPlayerDataHandleScript.instance = new AllPlayerDataHandleScript();
		PlayerData pd = AllPlayerDataHandleScript.instance.playerData;
		Func<int[]> stocks = () => typeof(PlayerData).GetProperties().Where(p => p.PropertyType == typeof(int)).Select(p => (int)p.GetValue(pd)).ToArray();
		int[] before = stocks();
		// With both false arguments the constructor adds nothing; only InBag adds, and a second
		// InBag must not add again.
		Reward r = new Reward("{\"type\":" + type + ",\"count\":5}", false, false);
		Assert.Equal(before, stocks());
		r.InBag();
		r.InBag();
		Assert.Equal(5, (int)typeof(PlayerData).GetProperty(stock).GetValue(pd));
		Assert.Equal(before.Sum() + 5, stocks().Sum());
		// add_gold, add_jade and add_tickets record the count only for types 1, 2 and 3
		// respectively.
		Assert.Equal(new[] { type == 1, type == 2, type == 3 }, new[] { r.add_gold, r.add_jade, r.add_tickets }.Select(a => a == 5));
		// The one-argument form adds at once: gold goes 5 - 2 = 3 when the reward above was gold,
		// otherwise 0 - 2 = -2, with no floor at zero.
		new Reward("{\"type\":1,\"count\":-2}");
		Assert.Equal(type == 1 ? 3 : -2, pd.gold);
		// A reward missing its type or its count throws.
		Assert.ThrowsAny<Exception>(() => new Reward("{\"type\":1}"));
		Assert.ThrowsAny<Exception>(() => new Reward("{\"count\":1}"));
	}

	// CheckEnough and GameManager.OpenAlert: a shortfall with alert sets the type's code and shows Relive.
	[Fact]
	public void CheckEnough_AlertCodesPerType()
	{
		Boot.Game();
		PlayerData pd = AllPlayerDataHandleScript.instance.playerData;
		pd.Set_gold(100);
		pd.Set_gostJade(2);
		pd.Set_level(3);
		GameObject relive = PCVeiwManager.instance.viewList["Relive"];
		// Each case: reward type, the PlayerData stock it checks, and the alertType code a
		// shortfall with alert must set.
		var cases = new[] { (1, "gold", 301), (2, "gostJade", 402), (3, "equipmentTickets", 1001), (4, "chips", 403),
			(6, "runBusinessNum", 703), (7, "surplusRefresh", 704), (11, "level", 401) };
		foreach (var (type, stock, code) in cases)
		{
			int have = (int)typeof(PlayerData).GetProperty(stock).GetValue(pd);
			// Costs are negative counts: -have is exactly enough, -have - 1 is one short.
			Func<int, bool, bool> check = (count, alert) => RewardAndCost.CheckEnough("{\"type\":" + type + ",\"count\":" + count + "}", alert);
			// alertType is reset and Relive hidden before each case, so what is seen belongs to
			// this case alone.
			AllPlayerDataHandleScript.instance.Set_alertType(0);
			relive.SetActive(false);
			Assert.True(check(-have, true));
			// A shortfall without alert returns false and leaves alertType and Relive alone.
			Assert.False(check(-have - 1, false));
			Assert.Equal(0, AllPlayerDataHandleScript.instance.alertType);
			Assert.False(relive.activeSelf);
			Assert.False(check(-have - 1, true));
			Assert.Equal(code, AllPlayerDataHandleScript.instance.alertType);
			Assert.True(relive.activeSelf);
		}
		// Types 5, 8, 9 and 10 are not checked as costs: even a zero count gives false.
		foreach (int type in new[] { 5, 8, 9, 10 })
			Assert.False(RewardAndCost.CheckEnough("{\"type\":" + type + ",\"count\":0}"));
		// A missing field gives false here, where Reward's constructor throws.
		Assert.False(RewardAndCost.CheckEnough("{\"type\":1}"));
		Assert.False(RewardAndCost.CheckEnough("{\"count\":1}"));

		relive.SetActive(false);
		// OpenAlert with this prefab path shows the Relive view too.
		GameManager.instance.OpenAlert("Prefab/Ui/Main/notice");
		Assert.True(relive.activeSelf);
	}

	// ListSort: values compare as strings.
	[Fact]
	public void ListSort_AscDescByPropertyAndOtherRulesLeaveTheList()
	{
		// Values 9, 10, 2: as strings "10" < "2" < "9", so asc gives 10,2,9 and desc 9,2,10, while
		// 9,10,2 is the untouched order.
		Func<List<object>> make = () => new List<object> { new { v = 9 }, new { v = 10 }, new { v = 2 } };
		Func<List<object>, string> order = l => string.Join(",", l.Select(o => o.GetType().GetProperty("v").GetValue(o)));
		// The rule ignores case (DESC works); any other rule, null or empty leaves the list as it
		// was.
		foreach (var (rule, expect) in new[] { ("asc", "10,2,9"), ("DESC", "9,2,10"), ("up", "9,10,2"), (null, "9,10,2"), ("", "9,10,2") })
		{
			List<object> l = make();
			GameManager.instance.ListSort("v", rule, l);
			Assert.Equal(expect, order(l));
		}
		List<object> missing = make();
		// A property the objects lack leaves the list unchanged rather than throwing.
		GameManager.instance.ListSort("nope", "asc", missing);
		Assert.Equal("9,10,2", order(missing));
	}

	[Fact]
	public void TweenColor_FadesAlphaAfterTheDelayThenCallsTheEnd()
	{
		Engine.Reset();
		GameObject go = new GameObject("img");
		Image img = go.AddComponent<Image>();
		img.color = new Color(1, 0, 0, 0.5f);
		int ended = 0;
		go.AddComponent<Host>().StartCoroutine(GameManager.instance.TweenColor(img, 0.5f, 0f, 1f, 0.1f, () => ended++));
		// Five frames in, the colour is untouched; after twenty, alpha lies between its ends and
		// the end callback has not run; after fifty, alpha is 1 and the callback ran exactly once.
		Engine.Step(5);
		Assert.Equal(new Color(1, 0, 0, 0.5f), img.color);
		Engine.Step(15);
		Assert.InRange(img.color.a, 0.2f, 0.8f);
		// Mid-fade the green channel already reads 1, so the tween changes more than alpha.
		Assert.Equal(1f, img.color.g);
		Assert.Equal(0, ended);
		Engine.Step(30);
		Assert.Equal(1f, img.color.a);
		Assert.Equal(1, ended);
	}

	[Fact]
	public void GroundManager_OpenGroundOnceUntilStartGame()
	{
		GroundManager gm = GroundManager.instance;
		gm.StartGame();
		// StartGame empties focusGround; after the two OpenGround calls the focus is the second
		// id, and StartGame empties it again.
		Assert.Equal("", gm.focusGround);
		gm.OpenGround("MAIN_VIEW");
		gm.OpenGround("12321");
		Assert.Equal("12321", gm.focusGround);
		gm.StartGame();
		Assert.Equal("", gm.focusGround);
	}

	[Fact]
	public void ResLoadManager_DownloadedImageFirstThenCachedResource()
	{
		Engine.Reset();
		// A fresh persistentDataPath, so no downloaded file exists when the first load runs.
		Application.persistentDataPath = Boot.NewDataDir();
		ResLoadManager res = ResLoadManager.instance;
		string url = ResLoadManager.RES_ICON + "gold";
		// With no file on disk LoadImg falls back to the resource named by the last path segment,
		// and a second call returns the same cached Sprite.
		Sprite placeholder = res.LoadImg(url);
		Assert.Equal("gold", placeholder.name);
		Assert.Same(placeholder, res.LoadImg(url));

		// The downloaded copy is looked for at persistentDataPath plus the url plus .png; once it
		// exists LoadImg prefers it over the cached resource, as the 3 by 2 size shows.
		string png = Path.Combine(Application.persistentDataPath, url + ".png");
		Directory.CreateDirectory(Path.GetDirectoryName(png));
		File.WriteAllBytes(png, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAMAAAACCAAAAAC4HznGAAAAC0lEQVR4nGNggAAAAAgAAbdYc5UAAAAASUVORK5CYII="));
		Sprite downloaded = res.LoadImg(url);
		Assert.NotSame(placeholder, downloaded);
		Assert.Equal(3, downloaded.texture.width);
		Assert.Equal(2, downloaded.texture.height);

		Assert.Equal("h1", res.LoadHeadIcon("h1").name);
		// LoadHeadIcon goes through LoadImg with the Head folder path, so both return one cached
		// Sprite.
		Assert.Same(res.LoadHeadIcon("h1"), res.LoadImg("Texture/UI/Public/Head/h1"));
		Assert.Equal("w1", res.LoadTexture(ResLoadManager.WEAPON_TEXTURE + "w1").name);
	}
}
