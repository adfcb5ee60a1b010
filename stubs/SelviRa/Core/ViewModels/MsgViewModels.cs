// Stand-in for the host SDK's message editing view models (SelviRa.Core.ViewModels).
using System;
using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using SelviRa.Model.InnerModel;

namespace SelviRa.Core.ViewModels
{
    public class MsgDataInfoViewModel : BindableBase
    {
        public MsgDataInfoViewModel(MsgDataInfo msgDataInfo, object parent) => throw new NotImplementedException();
        public MsgDataInfo MsgDataInfo { get; }
        public string Name { get; }
        public ObservableCollection<SignalInMsgViewModel> NewObservableSignalInMsgs { get; }
        public bool IsSelectedRow { get; set; }
        public DelegateCommand NewItem { get; }
        public DelegateCommand<object> InsertItem { get; }
        public DelegateCommand<object> RecalculateStartBit { get; }
        public DelegateCommand RecalculateStartBitSort { get; }
        public DelegateCommand<object> CopyItem { get; }
        public DelegateCommand<object> PasteItem { get; }
        public DelegateCommand<object> BatchModificationItems { get; }
        public DelegateCommand<object> UpMoveCommand { get; }
        public DelegateCommand<object> DownMoveCommand { get; }
    }

    public class SignalInMsgViewModel : BindableBase
    {
        public object Parent { get; }
        public int Id { get; }
        public string Guid { get; }
        public EncodingMode EncodingMode { get; }
        public string FaceDisplayName { get; set; }
        public DelegateCommand NewItem { get; }
        public DelegateCommand Delete { get; }
        public DelegateCommand UpdateDdsItem { get; }
        public DelegateCommand<object> InsertItem { get; }
        public DelegateCommand<object> RecalculateStartBit { get; }
        public DelegateCommand<object> BatchModificationItems { get; }
        public DelegateCommand<object> UpMoveCommand { get; }
        public DelegateCommand<object> DownMoveCommand { get; }
    }

    public class MsgDataBindingEditorViewModel : BindableBase
    {
        public MsgDataBindingEditorViewModel(MsgDataBindingEditInfo info, ObservableCollection<MsgDataInfoViewModel> msgs, object owner) => throw new NotImplementedException();
        public MsgDataInfoViewModel SelectMsg { get; set; }
        public ObservableCollection<SignalInMsgBindingViewModel> SignalInMsgBindingViewModels { get; }
    }

    public class SignalInMsgBindingViewModel : BindableBase
    {
        public SignalInMsgViewModel SignalInMsgViewModel { get; }
        public SignalBindingInfoViewModel SignalBindingInfoViewModel { get; }
    }

    public class SignalBindingInfoViewModel : BindableBase
    {
        public string Name { get; }
        public SignalBindingInfo signalBindingInfo { get; }
    }
}
