// Stand-in for the host SDK's message editing view models (SelviRa.Core.ViewModels).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Newtonsoft.Json;
using Prism.Commands;
using Prism.Mvvm;
using SelviRa.Core.Helpers;
using SelviRa.Model.InnerModel;
using Telerik.Windows.Controls;

namespace SelviRa.Core.ViewModels
{
    /// <summary>
    /// The rows of a signal list (a message's or a signal's SignalInMsgs), kept in step with that list;
    /// a row's Id is its position in the list, counted from 1.
    /// </summary>
    public abstract class SignalListViewModel : BindableBase
    {
        private readonly List<SignalInMsg> signals;

        protected SignalListViewModel(List<SignalInMsg> signals)
        {
            this.signals = signals;
            NewObservableSignalInMsgs = new ObservableCollection<SignalInMsgViewModel>(signals.Select(x => new SignalInMsgViewModel(x, this)));
            Renumber();
            InsertItem = new DelegateCommand<object>(x => Insert((int)x, new SignalInMsg { Name = "Signal" + (NewObservableSignalInMsgs.Count + 1), EncodingMode = EncodingMode.Default }));
            RecalculateStartBit = new DelegateCommand<object>(x => Recalculate(NewObservableSignalInMsgs.IndexOf(x as SignalInMsgViewModel)));
            BatchModificationItems = new DelegateCommand<object>(BatchModify);
            UpMoveCommand = new DelegateCommand<object>(x => Move(x, -1));
            DownMoveCommand = new DelegateCommand<object>(x => Move(x, 1));
        }

        public ObservableCollection<SignalInMsgViewModel> NewObservableSignalInMsgs { get; }

        /// <summary>
        /// Inserts a new signal at the given position (the end when past it).
        /// </summary>
        public DelegateCommand<object> InsertItem { get; }

        /// <summary>
        /// From the given row on, each StartBit follows the previous row's StartBit + BitLength; the
        /// first row of a signal's list starts at that signal's StartBit.
        /// </summary>
        public DelegateCommand<object> RecalculateStartBit { get; }

        /// <summary>
        /// Gives the tree's selected rows of this list the BitLength and EncodingMode of its current row.
        /// </summary>
        public DelegateCommand<object> BatchModificationItems { get; }

        public DelegateCommand<object> UpMoveCommand { get; }

        public DelegateCommand<object> DownMoveCommand { get; }

        internal void Insert(int index, SignalInMsg signal)
        {
            index = Math.Min(index, signals.Count);
            signals.Insert(index, signal);
            NewObservableSignalInMsgs.Insert(index, new SignalInMsgViewModel(signal, this));
            Renumber();
        }

        internal void Remove(SignalInMsgViewModel row)
        {
            int index = NewObservableSignalInMsgs.IndexOf(row);
            signals.RemoveAt(index);
            NewObservableSignalInMsgs.RemoveAt(index);
            Renumber();
        }

        internal void Recalculate(int from)
        {
            if (from <= 0 && this is SignalInMsgViewModel owner && NewObservableSignalInMsgs.Count > 0)
            {
                NewObservableSignalInMsgs[0].StartBit = owner.StartBit;
            }
            for (int i = Math.Max(from, 1); i < NewObservableSignalInMsgs.Count; i++)
            {
                SignalInMsgViewModel previous = NewObservableSignalInMsgs[i - 1];
                NewObservableSignalInMsgs[i].StartBit = previous.StartBit + previous.BitLength;
            }
        }

        /// <summary>
        /// Recalculates this list and the lists of all signals below it.
        /// </summary>
        internal void RecalculateAll()
        {
            Recalculate(0);
            foreach (var item in NewObservableSignalInMsgs)
            {
                item.RecalculateAll();
            }
        }

        /// <summary>
        /// The tree's selected rows.
        /// </summary>
        internal static IEnumerable<SignalInMsgViewModel> Selected(object tree)
        {
            var treeList = (RadTreeListView)tree;
            return treeList.SelectedItems.Cast<object>().Append(treeList.SelectedItem).OfType<SignalInMsgViewModel>().Distinct();
        }

        private List<SignalInMsgViewModel> SelectedRows(object tree)
        {
            return Selected(tree).Where(x => x.Parent == this).ToList();
        }

        private void BatchModify(object tree)
        {
            if (((RadTreeListView)tree).SelectedItem is SignalInMsgViewModel source)
            {
                foreach (var item in SelectedRows(tree))
                {
                    item.BitLength = source.BitLength;
                    item.EncodingMode = source.EncodingMode;
                }
            }
        }

        /// <summary>
        /// Moves each selected row one place up (step -1) or down (step 1), unless the end of the
        /// list or another selected row is in the way.
        /// </summary>
        private void Move(object tree, int step)
        {
            List<SignalInMsgViewModel> rows = SelectedRows(tree);
            foreach (var row in rows.OrderBy(x => -step * NewObservableSignalInMsgs.IndexOf(x)).ToList())
            {
                int from = NewObservableSignalInMsgs.IndexOf(row);
                int to = from + step;
                if (to >= 0 && to < signals.Count && !rows.Contains(NewObservableSignalInMsgs[to]))
                {
                    signals.RemoveAt(from);
                    signals.Insert(to, row.SignalInMsg);
                    NewObservableSignalInMsgs.Move(from, to);
                }
            }
            Renumber();
        }

        private void Renumber()
        {
            for (int i = 0; i < NewObservableSignalInMsgs.Count; i++)
            {
                NewObservableSignalInMsgs[i].Id = i + 1;
            }
        }

        /// <summary>
        /// Gives the signal and the signals below it new Guids.
        /// </summary>
        internal static SignalInMsg Renew(SignalInMsg signal)
        {
            signal.Guid = IdHelper.NewGuid();
            signal.SignalInMsgs.ForEach(x => Renew(x));
            return signal;
        }
    }

    /// <summary>
    /// A message being edited: its top-level signals are the rows of the tree.
    /// </summary>
    public class MsgDataInfoViewModel : SignalListViewModel
    {
        /// <summary>
        /// The copied signals, as JSON, so that every paste makes new objects.
        /// </summary>
        private static string copiedSignals;

        public MsgDataInfoViewModel(MsgDataInfo msgDataInfo, object parent) : base(msgDataInfo.SignalInMsgs)
        {
            MsgDataInfo = msgDataInfo;
            NewItem = new DelegateCommand(() => InsertItem.Execute(NewObservableSignalInMsgs.Count));
            RecalculateStartBitSort = new DelegateCommand(RecalculateAll);
            CopyItem = new DelegateCommand<object>(x => copiedSignals = JsonConvert.SerializeObject(Selected(x).Select(y => y.SignalInMsg).ToList()));
            PasteItem = new DelegateCommand<object>(Paste);
        }

        public MsgDataInfo MsgDataInfo { get; }

        public string Name => MsgDataInfo.Name;

        private bool isSelectedRow;
        public bool IsSelectedRow
        {
            get { return isSelectedRow; }
            set { SetProperty(ref isSelectedRow, value); }
        }

        /// <summary>
        /// Appends a new signal to the message.
        /// </summary>
        public DelegateCommand NewItem { get; }

        /// <summary>
        /// Recalculates the start bits of every list of the message.
        /// </summary>
        public DelegateCommand RecalculateStartBitSort { get; }

        /// <summary>
        /// Keeps a copy of the tree's selected signals.
        /// </summary>
        public DelegateCommand<object> CopyItem { get; }

        /// <summary>
        /// Inserts new copies of the copied signals after the given row, or at the end of the message.
        /// </summary>
        public DelegateCommand<object> PasteItem { get; }

        private void Paste(object row)
        {
            if (copiedSignals == null)
            {
                return;
            }
            SignalInMsgViewModel target = row as SignalInMsgViewModel;
            SignalListViewModel list = (SignalListViewModel)target?.Parent ?? this;
            int index = target == null ? list.NewObservableSignalInMsgs.Count : list.NewObservableSignalInMsgs.IndexOf(target) + 1;
            foreach (var signal in JsonConvert.DeserializeObject<List<SignalInMsg>>(copiedSignals))
            {
                list.Insert(index++, Renew(signal));
            }
        }
    }

    /// <summary>
    /// One signal row; its own signals are the rows below it.
    /// </summary>
    public class SignalInMsgViewModel : SignalListViewModel
    {
        public SignalInMsgViewModel(SignalInMsg signalInMsg, SignalListViewModel parent) : base(signalInMsg.SignalInMsgs)
        {
            SignalInMsg = signalInMsg;
            Parent = parent;
            NewItem = new DelegateCommand(AddArrayItem);
            Delete = new DelegateCommand(() => parent.Remove(this));
            UpdateDdsItem = new DelegateCommand(() => RaisePropertyChanged(string.Empty));
        }

        public SignalInMsg SignalInMsg { get; }

        /// <summary>
        /// The message or the signal whose list holds this row.
        /// </summary>
        public object Parent { get; }

        public string Guid => SignalInMsg.Guid;

        public int Id
        {
            get { return SignalInMsg.Id; }
            set { SignalInMsg.Id = value; RaisePropertyChanged(); }
        }

        public string Name
        {
            get { return SignalInMsg.Name; }
            set { SignalInMsg.Name = value; RaisePropertyChanged(); RaisePropertyChanged(nameof(FaceDisplayName)); }
        }

        /// <summary>
        /// The name the tree shows; assigning it renames the signal and refreshes the row.
        /// </summary>
        public string FaceDisplayName
        {
            get { return Name; }
            set { Name = value; }
        }

        public int StartBit
        {
            get { return SignalInMsg.StartBit; }
            set { SignalInMsg.StartBit = value; RaisePropertyChanged(); }
        }

        public int BitLength
        {
            get { return SignalInMsg.BitLength; }
            set { SignalInMsg.BitLength = value; RaisePropertyChanged(); }
        }

        public EncodingMode EncodingMode
        {
            get { return SignalInMsg.EncodingMode; }
            set { SignalInMsg.EncodingMode = value; RaisePropertyChanged(); }
        }

        public string FilterCondition
        {
            get { return SignalInMsg.FilterCondition; }
            set { SignalInMsg.FilterCondition = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// Adds an array item below this signal: a copy of its last item, or a new signal when it has none.
        /// </summary>
        public DelegateCommand NewItem { get; }

        /// <summary>
        /// Removes this signal from its list.
        /// </summary>
        public DelegateCommand Delete { get; }

        /// <summary>
        /// Shows the signal's model again.
        /// </summary>
        public DelegateCommand UpdateDdsItem { get; }

        private void AddArrayItem()
        {
            if (SignalInMsg.SignalInMsgs.Count == 0)
            {
                InsertItem.Execute(0);
                return;
            }
            string last = JsonConvert.SerializeObject(SignalInMsg.SignalInMsgs.Last());
            Insert(SignalInMsg.SignalInMsgs.Count, Renew(JsonConvert.DeserializeObject<SignalInMsg>(last)));
        }
    }

    /// <summary>
    /// The send block's editor: the message it publishes, and how each signal of it gets its value.
    /// </summary>
    public class MsgDataBindingEditorViewModel : BindableBase
    {
        private readonly MsgDataBindingEditInfo info;

        private MsgDataInfoViewModel selectMsg;

        /// <summary>
        /// Restores the saved message choice and bindings from info.
        /// </summary>
        public MsgDataBindingEditorViewModel(MsgDataBindingEditInfo info, ObservableCollection<MsgDataInfoViewModel> msgs, object owner)
        {
            this.info = info;
            Msgs = msgs;
            selectMsg = msgs.FirstOrDefault(x => x.MsgDataInfo.Guid == info.selectMsgGuid);
            LoadBindings();
        }

        /// <summary>
        /// The messages to choose from.
        /// </summary>
        public ObservableCollection<MsgDataInfoViewModel> Msgs { get; }

        public MsgDataInfoViewModel SelectMsg
        {
            get { return selectMsg; }
            set
            {
                if (SetProperty(ref selectMsg, value))
                {
                    info.selectMsgGuid = value?.MsgDataInfo.Guid ?? "";
                    LoadBindings();
                }
            }
        }

        /// <summary>
        /// Whether the block sends HexData as it is instead of the bound signals.
        /// </summary>
        public bool IsUseOriginal
        {
            get { return info.dataType == MsgDataType.UseOriginal; }
            set { info.dataType = value ? MsgDataType.UseOriginal : MsgDataType.SignalBinding; RaisePropertyChanged(); }
        }

        public string HexData
        {
            get { return info.hexData; }
            set { info.hexData = value; RaisePropertyChanged(); }
        }

        /// <summary>
        /// One row per top-level signal of the chosen message.
        /// </summary>
        public ObservableCollection<SignalInMsgBindingViewModel> SignalInMsgBindingViewModels { get; } = new ObservableCollection<SignalInMsgBindingViewModel>();

        /// <summary>
        /// Makes the rows of the chosen message, each starting from a copy of the signal's saved binding.
        /// </summary>
        private void LoadBindings()
        {
            SignalInMsgBindingViewModels.Clear();
            foreach (var signal in selectMsg?.NewObservableSignalInMsgs ?? Enumerable.Empty<SignalInMsgViewModel>())
            {
                info.signalBindingInfoDict.TryGetValue(signal.Guid, out SignalBindingInfo saved);
                SignalBindingInfo binding = new SignalBindingInfo { isUseOriginalValue = saved?.isUseOriginalValue ?? false, bindingVarExp = saved?.bindingVarExp };
                SignalInMsgBindingViewModels.Add(new SignalInMsgBindingViewModel(signal, new SignalBindingInfoViewModel(signal.Name, binding)));
            }
        }
    }

    public class SignalInMsgBindingViewModel
    {
        public SignalInMsgBindingViewModel(SignalInMsgViewModel signalInMsgViewModel, SignalBindingInfoViewModel signalBindingInfoViewModel)
        {
            SignalInMsgViewModel = signalInMsgViewModel;
            SignalBindingInfoViewModel = signalBindingInfoViewModel;
        }

        public SignalInMsgViewModel SignalInMsgViewModel { get; }

        public SignalBindingInfoViewModel SignalBindingInfoViewModel { get; }
    }

    /// <summary>
    /// How one signal gets its value: its original value or an expression.
    /// </summary>
    public class SignalBindingInfoViewModel : BindableBase
    {
        public SignalBindingInfoViewModel(string name, SignalBindingInfo signalBindingInfo)
        {
            Name = name;
            this.signalBindingInfo = signalBindingInfo;
        }

        public string Name { get; }

        public SignalBindingInfo signalBindingInfo { get; }

        public bool IsUseOriginalValue
        {
            get { return signalBindingInfo.isUseOriginalValue; }
            set { signalBindingInfo.isUseOriginalValue = value; RaisePropertyChanged(); }
        }

        public string BindingVarExp
        {
            get { return signalBindingInfo.bindingVarExp; }
            set { signalBindingInfo.bindingVarExp = value; RaisePropertyChanged(); }
        }
    }
}
