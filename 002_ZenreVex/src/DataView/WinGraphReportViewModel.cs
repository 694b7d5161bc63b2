using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;

namespace ZenreVex.DataView
{
    /// <summary>
    /// The winnings graph of a list of hands: one cumulative point per hand in the order played.
    /// Cash amounts are shown in the main currency, tournament amounts in chips.
    /// </summary>
    public class WinGraphReportViewModel : ObservableObject, IRequireLoad
    {
        private readonly List<ReportHandData> handDatas;
        private List<DataModel.WinGraphPoint> points;
        private bool isLoaded;

        public event Action ReloadRequested = delegate { };

        public WinGraphReportViewModel(List<ReportHandData> handDatas)
        {
            this.handDatas = handDatas ?? new List<ReportHandData>();
        }

        public List<DataModel.WinGraphPoint> Points
        {
            get => points;
            set
            {
                points = value;
                RaisePropertyChanged(nameof(Points));
            }
        }

        /// <summary>
        /// The last point: the totals of all the hands, or null with no hands.
        /// </summary>
        public DataModel.WinGraphPoint Total => points?.LastOrDefault();

        public bool IsLoaded
        {
            get => isLoaded;
            set
            {
                isLoaded = value;
                RaisePropertyChanged(nameof(IsLoaded));
            }
        }

        public void Load()
        {
            Points = GetPoints(handDatas);
            RaisePropertyChanged(nameof(Total));
            IsLoaded = true;
        }

        public void Reload()
        {
            Load();
        }

        public async Task LoadAsync()
        {
            List<DataModel.WinGraphPoint> loaded = await Task.Run(() => GetPoints(handDatas));
            Points = loaded;
            RaisePropertyChanged(nameof(Total));
            IsLoaded = true;
        }

        /// <summary>
        /// Running totals after each hand: won, won at and without showdown, all-in expectation,
        /// each also in big blinds, and the hands counted.
        /// </summary>
        public static List<DataModel.WinGraphPoint> GetPoints(IEnumerable<ReportHandData> hands)
        {
            var result = new List<DataModel.WinGraphPoint>();
            var total = new DataModel.WinGraphPoint();

            foreach (ReportHandData hand in hands.OrderBy(x => x.Date))
            {
                double won = ToUnits(hand, hand.AmountWon);
                double ev = ToUnits(hand, hand.AmountWon + hand.AllInEvDiff);
                double wonInBb = (double)hand.AmountWon / hand.BBAmount;

                total.HandsCount++;
                total.AmountWon += won;
                total.AllinEV += ev;
                total.AmountWonInBB += wonInBb;
                total.AllinEVInBB += (double)(hand.AmountWon + hand.AllInEvDiff) / hand.BBAmount;
                if (hand.WentToSd)
                {
                    total.AmountWonAtSD += won;
                    total.AmountWonAtSDInBB += wonInBb;
                }
                else
                {
                    total.AmountWonWithoutSD += won;
                    total.AmountWonWithoutSDInBB += wonInBb;
                }

                var point = new DataModel.WinGraphPoint().Add(total);
                point.Date = hand.Date;
                result.Add(point);
            }

            return result;
        }

        /// <summary>
        /// Cash amounts are kept in cents of their currency; tournament amounts in chips.
        /// </summary>
        private static double ToUnits(ReportHandData hand, int amount)
        {
            return hand.IsTourney ? amount : amount.InMainCurrency(hand.Currency) / 100.0;
        }
    }
}
