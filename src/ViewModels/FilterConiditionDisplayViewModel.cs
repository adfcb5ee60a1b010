/*
 * Represents one check-box item in DdsStart's topic filter list. Changing IsCheck makes the parent
 * refresh its selected topic list. Unless the parent is applying a select-all click, it also sets
 * IsAllTopicChecked to true only when every displayed item is checked. Key and TopicName are plain
 * bound values.
 */
using System.Linq;

using Prism.Mvvm;

namespace SelviRa.DDSComponents.ViewModels
{
    /// <summary>
    /// 文本过滤条件，用于字典列表的文本过滤条件显示
    /// </summary>
    public class FilterConiditionDisplayViewModel : BindableBase
    {
        /// <summary>
        /// 父级
        /// </summary>
        public DdsStart Parent;

        private bool _isCheck = false;
        /// <summary>
        /// 选中状态
        /// </summary>
        public bool IsCheck
        {
            get { return _isCheck; }
            set
            {
                // The equality check means repeated assignments of the same value trigger no
                // parent updates.
                if (value != _isCheck)
                {
                    _isCheck = value;
                    RaisePropertyChanged("IsCheck");

                    if (Parent != null)
                    {
                        Parent.UpdateSelectTopicNameList();

                        // While the parent's select-all click is running, items leave
                        // IsAllTopicChecked alone so they do not overwrite the state being
                        // applied.
                        if (!Parent.IsAllTopicCheckedClick)
                        {
                            // An empty display list counts as not all checked.
                            if (Parent.DisplayFilterConiditions.Count() > 0)
                            {
                                if (Parent.DisplayFilterConiditions.All(x => x.IsCheck))
                                {
                                    Parent.IsAllTopicChecked = true;
                                }
                                else
                                {
                                    Parent.IsAllTopicChecked = false;
                                }
                            }
                            else
                            {
                                Parent.IsAllTopicChecked = false;
                            }
                        }
                    }
                }
            }
        }

        private string _key;
        /// <summary>
        /// Guid
        /// </summary>
        public string Key
        {
            get { return _key; }
            set
            {
                if (value != _key)
                {
                    SetProperty(ref _key, value);
                }
            }
        }
        private string _topicName;
        public string TopicName
        {
            get { return _topicName; }
            set
            {
                if (value != _topicName)
                {
                    SetProperty(ref _topicName, value);
                }
            }
        }

        /// <summary>
        /// 更新父级的列表
        /// </summary>
        public void UpdateSelectTopicNameList()
        {
            if (Parent != null) Parent.UpdateSelectTopicNameList();
        }

        /// <summary>
        /// 更新复选框状态(选中/未选中)
        /// </summary>
        public void RefreshCheckState()
        {
            RaisePropertyChanged("IsCheck");
        }
    }
}
