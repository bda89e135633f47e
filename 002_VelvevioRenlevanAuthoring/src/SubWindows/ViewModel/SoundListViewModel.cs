using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Velvevio.Renlevan.Authoring.Commons;

namespace Velvevio.Renlevan.Authoring.SubWindows.ViewModel
{
    /// <summary>
    /// 音声波形表示の1点（時刻と振幅）
    /// </summary>
    public class SoundData
    {
        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="time">音声先頭からの時刻</param>
        /// <param name="value">振幅（16bit値の上位8bit）</param>
        public SoundData(DateTime time, sbyte value)
        {
            this.Time = time;
            this.Wave = value;
        }

        /// <summary>
        /// 音声先頭からの時刻（DateTimeのTicksで表す）
        /// </summary>
        public DateTime Time { get; private set; }

        /// <summary>
        /// 振幅
        /// </summary>
        public sbyte Wave { get; private set; }
    }

    /// <summary>
    /// 音声波形表示の点のリスト。読み込み時は末尾に積み、録音中は点を置き換えて変更を通知する
    /// </summary>
    public class SoundList : Collection<SoundData>, INotifyCollectionChanged
    {
        /// <summary>
        /// 点が置き換えられた時に発生する
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        public SoundList()
            : this(0)
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="capacity">確保する点数</param>
        public SoundList(int capacity)
            : base(new List<SoundData>(capacity))
        {
        }

        /// <summary>
        /// 点を末尾に追加する
        /// </summary>
        /// <param name="data">点</param>
        public void Enqueue(SoundData data)
        {
            this.Items.Add(data);
        }

        /// <summary>
        /// 余分に確保した領域を解放する
        /// </summary>
        public void TrimExcess()
        {
            ((List<SoundData>)this.Items).TrimExcess();
        }

        protected override void SetItem(int index, SoundData item)
        {
            SoundData oldItem = this[index];
            base.SetItem(index, item);
            if (this.CollectionChanged != null)
            {
                this.CollectionChanged(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Replace, item, oldItem, index));
            }
        }
    }

    /// <summary>
    /// 音声波形表示のグラフに渡す点のリストのビューモデル
    /// </summary>
    public class SoundListViewModel : ViewModelBase
    {
        /// <summary>
        /// 録音開始時のダミー波形で180秒分の後ろに足す空白の点数
        /// </summary>
        public const int DummyBlocks = 100;

        /// <summary>
        /// 点のリスト
        /// </summary>
        protected SoundList data = new SoundList();

        /// <summary>
        /// グラフに表示する点のリスト
        /// </summary>
        public SoundList Data
        {
            get { return this.data; }
            set
            {
                this.data = value;
                OnPropertyChanged("Data");
            }
        }

        /// <summary>
        /// 録音中の点を書き込む。表示の点数を超えた位置は先頭から巡回して上書きする
        /// </summary>
        /// <param name="index">録音開始からの点の番号</param>
        /// <param name="data">振幅（16bit）</param>
        /// <param name="samplingRate">サンプリングレート</param>
        public void DataPointUpdate(int index, short data, int samplingRate)
        {
            if (this.data == null || this.data.Count == 0)
            {
                return;
            }

            // Recording points come as often as the dummy points that DafaultRecordingWaveformSet
            // lays out: one in 8 samples at 22050 Hz and one in 16 otherwise.
            int shift = (samplingRate == 22050) ? 3 : 4;
            DateTime time = new DateTime((long)(index / ((samplingRate >> shift) / 1000d) * 10000d));
            this.data[index % this.data.Count] = new SoundData(time, (sbyte)(data >> 8));
        }
    }
}
