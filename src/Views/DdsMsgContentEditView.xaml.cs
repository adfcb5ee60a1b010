/*
 * Code-behind for a Telerik tree list that edits the signals of a message. Each menu or button
 * handler casts DataContext to MsgDataInfoViewModel and the selected row to SignalInMsgViewModel.
 * It then sends the action to one of two places, chosen by the row's Parent: the message view
 * model for top-level signals, or the parent signal for nested items. Selection changes store the
 * row's Id in SelectedIndex, which the insert handler later turns into a position. Keyboard focus
 * events keep IsSelectedRowFocus up to date, and that value is handed to the view model just
 * before a paste.
 */
using SelviRa.Common.Controls;
using SelviRa.Core.ViewModels;
using SelviRa.Model.InnerModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Telerik.Windows;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;

namespace SelviRa.DDSComponents.Views
{
    /// <summary>
    /// DdsMsgContentEditView.xaml 的交互逻辑
    /// </summary>
    public partial class DdsMsgContentEditView : UserControl
    {
        /// <summary>
        /// 获取当前选中行
        /// </summary>
        public bool IsSelectedRow { get; private set; } = true;

        /// <summary>
        /// 选中行焦点变化
        /// </summary>
        private bool IsSelectedRowFocus = false;

        /// <summary>
        /// DdsMsgContentEditView数据视图
        /// </summary>
        public DdsMsgContentEditView()
        {
            // InitializeComponent must run first, because the handlers below use the treeList
            // field it creates.
            this.InitializeComponent();
            this.Initialize();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        private void Initialize()
        {
            // After this, every new DataContext makes the tree list editable again.
            this.DataContextChanged += OnDataContextChanged;
        }

        /// <summary>
        /// 更新构建详细信息状态
        /// </summary>
        /// <param name="IsEnabled">构建状态</param>
        private void UpdateBuildStatus(bool IsEnabled)
        {
            // The flag is inverted, so passing true clears IsReadOnly and lets cells be edited.
            this.treeList.IsReadOnly = !IsEnabled;
        }

        /// <summary>
        /// 数据上下文变化
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The value is always true here, so a newly assigned data context always starts out
            // editable.
            this.UpdateBuildStatus(true);
        }

        /// <summary>
        /// 获取选中的ID值
        /// </summary>
        public int SelectedIndex { get; private set; }

        /// <summary>
        /// 新建
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnNewItem(object sender, RadRoutedEventArgs e)
        {
            ((MsgDataInfoViewModel)this.DataContext).NewItem.Execute();
        }

        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnInsertItem(object sender, RadRoutedEventArgs e)
        {
            // With no selected row, inserting does nothing.
            if (this.treeList.SelectedItem != null)
            {
                // A top-level row inserts through the message view model at a computed index. A
                // nested row inserts through its parent signal, at the selected child's Id.
                if (((SignalInMsgViewModel)treeList.SelectedItem).Parent is MsgDataInfoViewModel)
                {
                    // SelectedIndex itself is changed here. For example, a selected Id of 3
                    // becomes 2, and a second insert without reselecting gives 1. An Id of 0
                    // becomes treeList.Items.Count, which places the insert at the end.
                    if (SelectedIndex == 0)
                    {
                        SelectedIndex = this.treeList.Items.Count;
                    }
                    else
                    {
                        SelectedIndex = SelectedIndex - 1;
                    }
                    // The index is clamped to the collection size. For example, with 5 signals and
                    // an index of 8, the insert uses 5.
                    if (((MsgDataInfoViewModel)this.DataContext).NewObservableSignalInMsgs.Count < SelectedIndex)
                    {
                        SelectedIndex = ((MsgDataInfoViewModel)this.DataContext).NewObservableSignalInMsgs.Count;
                    }
                    ((MsgDataInfoViewModel)this.DataContext).InsertItem.Execute(SelectedIndex);
                }
                else if (((SignalInMsgViewModel)treeList.SelectedItem).Parent is SignalInMsgViewModel)
                {
                    ((SignalInMsgViewModel)((SignalInMsgViewModel)treeList.SelectedItem).Parent).InsertItem.Execute(((SignalInMsgViewModel)treeList.SelectedItem).Id);
                }
            }
        }


        /// <summary>
        /// 添加数组项
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnAddArrayItem(object sender, RadRoutedEventArgs e)
        {
            // The new item is added under the selected signal, through that signal's own NewItem
            // command.
            if (this.treeList.SelectedItem is SignalInMsgViewModel signalInMsgViewModel)
            {
                signalInMsgViewModel.NewItem.Execute();
            }
        }

        /// <summary>
        /// 删除选中的信号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDeleteItem(object sender, RadRoutedEventArgs e)
        {
            // Yes is the default button. Any other answer leaves the signals untouched.
            if (MessageBoxEx.Show("是否删除选中的信号！", "提示：", MessageBoxButton.YesNo, MessageBoxImage.Asterisk, MessageBoxResult.Yes)
            == MessageBoxResult.Yes)
            {
                // The selected signals are first copied into a separate list, so the deletes run
                // over that snapshot and not over SelectedItems itself.
                List<SignalInMsgViewModel> deleteSignals = new List<SignalInMsgViewModel>();

                foreach (var item in this.treeList.SelectedItems)
                {
                    if (item is SignalInMsgViewModel signal)
                    {
                        deleteSignals.Add(signal);
                    }
                }

                foreach (var item in deleteSignals)
                {
                    item.Delete.Execute();
                }
            }
        }

        /// <summary>
        /// 重新计算StartBit菜单
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRecalculateStartBitMenu(object sender, RadRoutedEventArgs e)
        {
            // Both the Rad menu handler and the RoutedEventArgs handler OnRecalculateStartBit
            // share this routine.
            this.RecalculateStartBit();
        }

        /// <summary>
        /// 重新计算StartBit
        /// </summary>
        private void RecalculateStartBit()
        {
            // Nothing happens when no row is selected.
            if (this.treeList.SelectedItem == null)
                return;

            // Same SelectedIndex adjustment as for inserting, on a copy so that a later insert
            // still starts from the selected row's Id. A value of 0 becomes the row count, and
            // any other value is decremented.
            int selectedIndex = SelectedIndex;
            if (selectedIndex == 0)
            {
                selectedIndex = this.treeList.Items.Count;
            }
            else
            {
                selectedIndex = selectedIndex - 1;
            }

            // For a top-level row, the message view model recalculates the start bits, with the
            // selected signal as the command argument. For a nested row, the parent signal's
            // command is used instead.
            if (((SignalInMsgViewModel)this.treeList.SelectedItem).Parent is MsgDataInfoViewModel)
            {
                if (((MsgDataInfoViewModel)this.DataContext).NewObservableSignalInMsgs.Count < selectedIndex)
                {
                    selectedIndex = ((MsgDataInfoViewModel)this.DataContext).NewObservableSignalInMsgs.Count;
                }

                //重新计算起点位
                if (this.treeList.SelectedItem is SignalInMsgViewModel)
                {
                    ((MsgDataInfoViewModel)this.DataContext).RecalculateStartBit.Execute(this.treeList.SelectedItem as SignalInMsgViewModel);
                }
            }
            else if (((SignalInMsgViewModel)this.treeList.SelectedItem).Parent is SignalInMsgViewModel)
            {
                // The pattern match only exists to get the parent as a typed variable for the
                // call.
                if (((SignalInMsgViewModel)this.treeList.SelectedItem).Parent is SignalInMsgViewModel parent)
                {
                    parent.RecalculateStartBit.Execute((SignalInMsgViewModel)this.treeList.SelectedItem);
                }
            }
        }

        /// <summary>
        /// 复制Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnCopyItem(object sender, RadRoutedEventArgs e)
        {
            ((MsgDataInfoViewModel)this.DataContext).CopyItem.Execute(this.treeList);
        }

        /// <summary>
        /// 粘贴Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnPasteItem(object sender, RadRoutedEventArgs e)
        {
            ((MsgDataInfoViewModel)this.DataContext).IsSelectedRow = this.IsSelectedRowFocus;
            ((MsgDataInfoViewModel)this.DataContext).PasteItem.Execute((SignalInMsgViewModel)this.treeList.SelectedItem);
        }

        /// <summary>
        /// 鼠标按下事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeList_MouseDown(object sender, MouseButtonEventArgs e)
        {
        }

        /// <summary>
        /// 选中项改变
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnSelectionChanged(object sender, SelectionChangeEventArgs e)
        {
            // Any exception while reading the current item is swallowed. In that case
            // SelectedIndex and IsSelectedRow keep their previous values.
            try
            {
                // The item is taken from the CurrentItem of the event source, not from
                // treeList.SelectedItem.
                SignalInMsgViewModel signalInMsg = ((RadTreeListView)((RoutedEventArgs)e).Source).CurrentItem as SignalInMsgViewModel;
                if (signalInMsg != null)
                {
                    this.SetAddChildMenuVisibility(signalInMsg);
                    // OnInsertItem later converts this stored Id into an insertion position.
                    SelectedIndex = signalInMsg.Id;
                    IsSelectedRow = true;
                }
            }
            catch
            {

            }
        }

        /// <summary>
        /// 检查选中信号的编码方式及其在列表中的位置
        /// </summary>
        private void SetAddChildMenuVisibility(SignalInMsgViewModel signalInMsg)
        {
            switch (signalInMsg.EncodingMode)
            {
                case Model.InnerModel.EncodingMode.NotSet:
                    break;
                case Model.InnerModel.EncodingMode.Default:
                    break;
                case Model.InnerModel.EncodingMode.Array:
                    break;
                case Model.InnerModel.EncodingMode.Union:
                    break;
                case Model.InnerModel.EncodingMode.Struct:
                    break;
                case Model.InnerModel.EncodingMode.UnionItem:
                    break;
                case Model.InnerModel.EncodingMode.StructItem:
                    break;
                default:
                    break;
            }

            if (signalInMsg.EncodingMode != Model.InnerModel.EncodingMode.UnionItem)
            {
                bool IsFirstItem = ((MsgDataInfoViewModel)this.DataContext).NewObservableSignalInMsgs.First().Guid == signalInMsg.Guid;
            }

            // Last() throws InvalidOperationException when NewObservableSignalInMsgs is empty. The
            // call from OnSelectionChanged is inside its try block; the call from
            // TreeList_RowActivated is not.
            SignalInMsgViewModel lastItemSignalInMsg = ((MsgDataInfoViewModel)this.DataContext).NewObservableSignalInMsgs.Last();

            bool IsLastItem = lastItemSignalInMsg.Guid == signalInMsg.Guid;

            if (!IsLastItem && lastItemSignalInMsg.EncodingMode == Model.InnerModel.EncodingMode.UnionItem)
            {
                int lastButOneId = signalInMsg.Id + 1;
                int lastId = lastItemSignalInMsg.Id;
            }
        }

        /// <summary>
        /// 批量修改项目输入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnBatchModification(object sender, RadRoutedEventArgs e)
        {
            if (this.treeList.SelectedItem == null)
                return;

            // The whole tree list is passed to the command, which reads the rows to modify from
            // it. The command belongs to the message view model or to the parent signal, depending
            // on the selected row.
            if (((SignalInMsgViewModel)this.treeList.SelectedItem).Parent is MsgDataInfoViewModel)
            {
                ((MsgDataInfoViewModel)this.DataContext).BatchModificationItems.Execute(treeList);
            }
            else if (((SignalInMsgViewModel)this.treeList.SelectedItem).Parent is SignalInMsgViewModel)
            {
                if (((SignalInMsgViewModel)this.treeList.SelectedItem).Parent is SignalInMsgViewModel parent)
                {
                    parent.BatchModificationItems.Execute(treeList);
                }
            }
        }

        /// <summary>
        /// 鼠标左键双击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListViewRow_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
           
        }

        /// <summary>
        /// 向上移动Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpMoveItem(object sender, RadRoutedEventArgs e)
        {
            // Moving needs a selected SignalInMsgViewModel; otherwise the handler does nothing.
            SignalInMsgViewModel selectedItem = this.treeList.SelectedItem as SignalInMsgViewModel;
            if (selectedItem == null)
                return;

            if (selectedItem.Parent is MsgDataInfoViewModel parent)
            {
                parent.UpMoveCommand.Execute(treeList);
            }
            else if (selectedItem.Parent is SignalInMsgViewModel signalInMsg)
            {
                signalInMsg.UpMoveCommand.Execute(treeList);
            }
            // The row that was moved is selected again after the command runs.
            this.treeList.SelectedItem = selectedItem;
        }

        /// <summary>
        /// 向下移动Item
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDownMoveItem(object sender, RadRoutedEventArgs e)
        {
            SignalInMsgViewModel selectedItem = this.treeList.SelectedItem as SignalInMsgViewModel;
            if (selectedItem == null)
                return;

            // A top-level row moves through the DataContext's command, and a nested row moves
            // through its parent signal's command.
            if (selectedItem.Parent is MsgDataInfoViewModel)
            {
                ((MsgDataInfoViewModel)this.DataContext).DownMoveCommand.Execute(treeList);
            }
            else if (selectedItem.Parent is SignalInMsgViewModel)
            {
                if (selectedItem.Parent is SignalInMsgViewModel parent)
                {
                    parent.DownMoveCommand.Execute(treeList);
                }
            }
            this.treeList.SelectedItem = selectedItem;
        }

        /// <summary>
        /// 上移行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnUpMoveRow(object sender, RoutedEventArgs e)
        {
            // This has the same dispatch and reselection as OnUpMoveItem, but it is wired to a
            // plain RoutedEventArgs event.
            SignalInMsgViewModel selectedItem = this.treeList.SelectedItem as SignalInMsgViewModel;
            if (selectedItem == null)
                return;

            if (selectedItem.Parent is MsgDataInfoViewModel parent)
            {
                parent.UpMoveCommand.Execute(treeList);
            }
            else if (selectedItem.Parent is SignalInMsgViewModel signalInMsgViewModel)
            {
                signalInMsgViewModel.UpMoveCommand.Execute(treeList);
            }
            this.treeList.SelectedItem = selectedItem;
        }

        /// <summary>
        /// 下移行
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnDownMoveRow(object sender, RoutedEventArgs e)
        {
            // This mirrors OnDownMoveItem for a plain RoutedEventArgs event.
            SignalInMsgViewModel selectedItem = this.treeList.SelectedItem as SignalInMsgViewModel;
            if (selectedItem == null)
                return;

            if (selectedItem.Parent is MsgDataInfoViewModel)
            {
                ((MsgDataInfoViewModel)this.DataContext).DownMoveCommand.Execute(treeList);
            }
            else if (selectedItem.Parent is SignalInMsgViewModel signalInMsg)
            {
                signalInMsg.DownMoveCommand.Execute(treeList);
            }
            this.treeList.SelectedItem = selectedItem;
        }

        /// <summary>
        /// 重新计算选中行开始位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRecalculateStartBit(object sender, RoutedEventArgs e)
        {
            this.RecalculateStartBit();
        }

        /// <summary>
        /// 重新计算开始位
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnRecalculateStartBitSort(object sender, RadRoutedEventArgs e)
        {
            ((MsgDataInfoViewModel)this.DataContext).RecalculateStartBitSort.Execute();
        }

        /// <summary>
        /// 选中行焦点lost
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListViewRow_LostKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Losing keyboard focus from a row sets the flag. OnPasteItem passes the flag to the
            // view model as IsSelectedRow.
            this.IsSelectedRowFocus = true;
        }

        /// <summary>
        /// 获取焦点
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void treeList_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            // Focus returning to the tree list clears the flag again.
            this.IsSelectedRowFocus = false;
        }

        /// <summary>
        /// 准备预先编辑
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeList_PreparingCellForEdit(object sender, GridViewPreparingCellForEditEventArgs e)
        {
        }

        /// <summary>
        /// Row选中
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeList_RowActivated(object sender, Telerik.Windows.Controls.GridView.RowEventArgs e)
        {
            // The local variable is taken from sender and hides the treeList field inside this
            // method.
            RadTreeListView treeList = sender as RadTreeListView;
            SignalInMsgViewModel signalInMsg = treeList.SelectedItem as SignalInMsgViewModel;
            if (signalInMsg != null)
            {
                // UpdateDdsItem runs first. FaceDisplayName is then assigned its own value, so its
                // setter runs again after the update.
                signalInMsg.UpdateDdsItem.Execute();
                signalInMsg.FaceDisplayName = signalInMsg.FaceDisplayName;
                this.SetAddChildMenuVisibility(signalInMsg);
            }
        }
    }
}
