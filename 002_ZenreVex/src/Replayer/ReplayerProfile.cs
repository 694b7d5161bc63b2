/*
 * Describes one replayer theme: layout numbers and colors serialized with Json.NET, plus images
 * read lazily from the folder ThemesDir + RootDir. Each image property builds its path by string
 * concatenation and keeps the BitmapImage in a private field once it has loaded. GetSeatData picks
 * the seat layout for a table size and seat index. When no entry has that table size, it falls
 * back to the smallest larger size that has data. LoadChips turns every numerically named PNG in
 * the chips folder into a ReplayerChip. Default builds one hard-coded 6-max profile on first
 * access and returns that same shared instance afterwards.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Common;
using ZenreVex.Replayer.Chips;
using Newtonsoft.Json;

namespace ZenreVex.Replayer
{
    [Serializable]

    public class ReplayerProfile
    {
        /// <summary>
        /// RootDir is not written to JSON, so a deserialized profile keeps it null until it is
        /// assigned. A null RootDir concatenates as empty, and every image path then points
        /// straight into ThemesDir. It must begin with a backslash, as Default's \Nova [PS] does.
        /// </summary>
        [JsonIgnore]
        public string RootDir { get; set; }

        private BitmapImage _backgroundBitmapSource;
        private BitmapImage _tableBitmapSource;
        [XmlIgnore]
        private BitmapImage _seatBitmapSource;
        private List<ReplayerChip> _chips;
        private BitmapImage _dealerChipBitmap;

        //forground layer
        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double SeatWidth;
        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double SeatHeight;
        [JsonConverter(typeof(RoundedPointJsonConverter), 3)]
        public Point BoardTopLeftCorner;
        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double BoardCardWidth;
        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double HiddenHoldemCardWidth;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double VisibleHoldemCardWidth;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double PotFotSize;

        [JsonConverter(typeof(RoundedPointJsonConverter), 3)]
        public Point PotTopLeftCorner;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double StacksizeFontSize;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double NicknameFontSize;

        public string StacksizeForeground;

        public string NicknameForeground;

        [JsonConverter(typeof(RoundedPointJsonConverter), 3)]
        public Point PotChipsStartPoint;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double ChipWidth;

        public int MaxChipHeapsInPot;

        public int MaxChipHeapsInBet;

        public int MaxChipsInHeap;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double ReplayerWidthToHeight;

        [JsonConverter(typeof(RoundedDoubleJsonConverter), 3)]
        public double ColorMarkerWidth;

        [JsonIgnore]
        [XmlIgnore]
        public BitmapImage BackgroundBitmapSource
        {
            get
            {
                // The file check runs only while nothing is cached. If Background.png is missing,
                // the property returns null and checks again on each later read. Once loaded, the
                // bitmap is kept even if the file disappears.
                if (_backgroundBitmapSource == null)
                {
                    string imagePath = ReplayerPathProvider.ThemesDir + RootDir + ReplayerPathProvider.BackgroundRelativePath;
                    if (File.Exists(imagePath))
                    {
                        _backgroundBitmapSource = new BitmapImage(new Uri(imagePath));
                    }
                }
                return _backgroundBitmapSource;
            }
        }

        [JsonIgnore]
        [XmlIgnore]
        public BitmapImage TableBitmapSource
        {
            get
            {
                // Same lazy pattern as the background, applied to Table.png.
                if (_tableBitmapSource == null)
                {
                    string imagePath = ReplayerPathProvider.ThemesDir + RootDir + ReplayerPathProvider.TableRelativePath;
                    if (File.Exists(imagePath))
                    {
                        _tableBitmapSource = new BitmapImage(new Uri(imagePath));
                    }
                }
                return _tableBitmapSource;
            }
        }

        [JsonIgnore]
        [XmlIgnore]
        public BitmapImage SeatBitmapSource
        {
            get
            {
                // Unlike the background and table, the existence check runs on every read, before
                // the cache is consulted. When Seat.png is missing, the property returns whatever
                // was cached earlier, which is null only if the image never loaded.
                string imagePath = ReplayerPathProvider.ThemesDir + RootDir + ReplayerPathProvider.PlayerSeatRelativePath;
                if (File.Exists(imagePath) == false)
                {
                    return _seatBitmapSource;
                }
                if (_seatBitmapSource == null)
                {
                    _seatBitmapSource = new BitmapImage(new Uri(imagePath));
                }
                return _seatBitmapSource;
            }
        }

        [JsonIgnore]
        [XmlIgnore]
        public List<ReplayerChip> Chips
        {
            get
            {
                // LoadChips runs on the first read, and assigning null through the setter makes
                // the next read scan the folder again. If the chips folder is missing,
                // Directory.GetFiles throws and nothing is cached.
                if (_chips == null)
                {
                    _chips = LoadChips();
                }
                return _chips;
            }
            set
            {
                _chips = value;
            }
        }

        [JsonIgnore]
        public BitmapImage DealerChipBitmap
        {
            get
            {
                if (_dealerChipBitmap == null)
                {
                    // The path is ThemesDir + RootDir + \chips\d.png, and the separator is added
                    // here because ChipFileName has none. No existence check is made. LoadChips
                    // skips this file because d does not parse as a number, so it never appears
                    // among the chips.
                    _dealerChipBitmap = new BitmapImage(new Uri(ReplayerPathProvider.ThemesDir + RootDir + ReplayerPathProvider.ChipsRelativeDir + @"\" + ReplayerPathProvider.ChipFileName));
                }
                return _dealerChipBitmap;
            }
        }

        public List<ReplayerSeatPositionData> SeatDatas;

        private string _deckBackground;

        public string DeckBackground
        {
            get
            {
                return _deckBackground;
            }
            set
            {
                _deckBackground = value;
            }
        }

        private static ReplayerProfile _default;
        /// <summary>
        /// Built on first access and cached in _default, so every caller shares, and can change,
        /// the same instance.
        /// </summary>
        public static ReplayerProfile Default
        {
            get
            {
                if (_default == null)
                {
                    ReplayerProfile p = new ReplayerProfile();

                    p.RootDir = @"\Nova [PS]";
                    p.SeatWidth = 0.0;
                    p.SeatHeight = 0.0;
                    p.BoardCardWidth = 0.05973715651135006;
                    p.StacksizeFontSize = 16;
                    p.NicknameFontSize = 16;
                    p.StacksizeForeground = "#D0ECCA";
                    p.DeckBackground = "Gray";
                    p.ChipWidth = 0.5789473684210527;
                    p.PotFotSize = 16;
                    p.ReplayerWidthToHeight = 1.8191721132897603;

                    #region seatdatas

                    //seatWidth - 46 seatHeight - 46
                    p.SeatDatas = new List<ReplayerSeatPositionData>();

                    //6 max
                    p.SeatDatas.Add(new ReplayerSeatPositionData(6, 0, false,
                    new double[] { 835, 459, 335, 35, 367, 9, 414, 9, 502, 9, 548, 9, 389, 120
                    , 343, 99, 46, 46 }));

                    // Together with the seat 0 entry above, these entries cover table size 6 only,
                    // with seat indices 0 to 5. GetSeatData maps any smaller table onto them and
                    // returns empty data for a larger one.
                    p.SeatDatas.Add(new ReplayerSeatPositionData(6, 1, true,
                    new double[] { 835, 459, 651, 105, 681, 78, 728, 78, 681, 27, 728, 27, 598, 153
                    , 647, 166, 46, 46 }));

                    p.SeatDatas.Add(new ReplayerSeatPositionData(6, 2, true,
                    new double[] { 835, 459, 651, 286, 681, 260, 728, 260, 681, 208, 728, 208, 616, 288
                    , 670, 264, 46, 46 }));

                    p.SeatDatas.Add(new ReplayerSeatPositionData(6, 3, true,
                    new double[] { 835, 459, 336, 387, 366, 361, 413, 361, 263, 361, 310, 361, 367, 350
                    , 458, 335, 46, 46 }));

                    p.SeatDatas.Add(new ReplayerSeatPositionData(6, 4, false,
                    new double[] { 835, 459, 23, 286, 54, 260, 101, 260, 54, 208, 101, 208, 180, 289
                    , 217, 296, 46, 46 }));

                    p.SeatDatas.Add(new ReplayerSeatPositionData(6, 5, false,
                    new double[] { 835, 459, 23, 105, 54, 78, 101, 78, 54, 27, 101, 27, 194, 152
                    , 162, 173, 46, 46 }));

                    #endregion

                    p.PotTopLeftCorner = new Point(0.44922341696535245, 0.33333333333333331);
                    p.BoardTopLeftCorner = new Point(0.34169653524492233, 0.3899782135076253);
                    p.PotChipsStartPoint = new Point(0.4444444444444444, 0.58823529411764708);

                    _default = p;
                }
                return _default;
            }
        }

        /// <summary>
        /// Получает данные по позиции и бэтру игрока за столом
        /// </summary>
        /// <param name="seatNmb">индекс игрока за столом</param>
        public ReplayerSeatPositionData GetSeatData(int seatNmb, int tableSize)
        {
            //попытка найти профиль точное соотвествие размера стола + индекса игрока
            ReplayerSeatPositionData p = SeatDatas.FirstOrDefault(x => x.SeatIndex == seatNmb && x.TableSize == tableSize);
            // SeatDatas must be set, because the LINQ calls throw ArgumentNullException on a null
            // list. An exact size-and-index match always wins over any fallback.
            if (p != null) //найден полноценный профиль
            {
                return p;
            }

            //попытка найти ближайший больший стол + индекса игрока
            if (SeatDatas.Any(x => x.TableSize == tableSize) == false)
            {
                // Any has already ruled out an exact size, so the filter keeps only larger tables.
                // The key tableSize + |x.TableSize - tableSize| reduces to x.TableSize, which
                // picks the smallest larger size. Example: asking for 4 with data for 6 and 9
                // gives keys 6 and 9, so 6 is chosen.
                var nearestTableSize = SeatDatas.Where(x => x.TableSize >= tableSize).MinOrDefault(x => tableSize + Math.Abs(x.TableSize - tableSize));
                if (nearestTableSize == 0)
                {
                    return new ReplayerSeatPositionData();
                }
                var g = SeatDatas.FirstOrDefault(x => x.TableSize == nearestTableSize && x.SeatIndex == seatNmb);
                // The fallback table may lack this seat index, for example seat 7 on the 6-seat
                // layout. An empty data object is then returned, so this method never returns
                // null.
                return g ?? new ReplayerSeatPositionData();
            }
            else //не получение данных о позиции
            {
                // A table of this size exists but has no entry for the seat index, and no
                // cross-size fallback is tried in that case.
                return new ReplayerSeatPositionData();
            }
        }

        public List<ReplayerChip> LoadChips()
        {
            List<ReplayerChip> result = new List<ReplayerChip>();
            //подгружаем размеры фишек
            string[] chipstring = Directory.GetFiles(ReplayerPathProvider.ThemesDir + RootDir + ReplayerPathProvider.ChipsRelativeDir, "*.png");
            for (int i = 0; i < chipstring.Length; i++)
            {
                var chip = chipstring[i];
                FileInfo fi = new FileInfo(chip);
                double amount;
                // Only names that parse as a number under the invariant culture become chips. For
                // example, 25.png gives 25, 0.5.png gives 0.5, and 1,000.png gives 1000 because
                // NumberStyles.Number allows thousands separators. d.png and other non-numeric
                // names are skipped silently.
                if (double.TryParse(fi.Name.Remove(".png"), System.Globalization.NumberStyles.Number, System.Globalization.CultureInfo.InvariantCulture, out amount))
                {
                    result.Add(new ReplayerChip() { Value = amount, FileName = chip });
                }
            }

            // Sorting is keyed on the negated value, so an ascending sort puts the largest amount
            // first. Duplicates such as 5.png and 5.0.png both stay in the list.
            result.SortBy(x => -x.Value);

            return result;
        }
    }
}
