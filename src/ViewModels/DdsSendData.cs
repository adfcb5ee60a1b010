/*
 * Implements a DDS send block in a logic design, which lets the user bind the signals of one
 * message from the parent controller to variables and then generates code that sends that message.
 * The parent controller is found by matching RelevanceControllerGuid against
 * LogicDesign.TotalInvItems, and its "sendMsgs" attribute supplies the candidate messages. Editor,
 * OkCommand, ExportProperties, CheckError and GetVariableChangeList all share one
 * msgDataBindingEditInfo instance. OkCommand reads dataMsgEditorViewModel, which exists only after
 * DataMsgEditorViewModel has been read or assigned. ResourceService rebuilds a DdsSendDataModel
 * from exported ElementModel properties and emits the send code, so export must come before code
 * generation.
 */
using SelviRa.Core.Helpers;
using SelviRa.Core.ViewModels;
using SelviRa.Interfaces;
using SelviRa.Interfaces.CodeGenerator;
using SelviRa.CodeGenerator.Core;
using SelviRa.Model.Attributes;
using SelviRa.Model.CodeGeneratorModels;
using SelviRa.Model.ExportModel;
using SelviRa.Model.ExportModel.ControllerComponents.DdsController;
using SelviRa.Model.InnerModel;
using SelviRa.Model.InnerModel.ControllerMsgModels;
using SelviRa.Model.InnerModel.VariableModel;
using SelviRa.Toolkit.Interfaces;
using SelviRa.Toolkit.ViewMdoels;
using SelviRa.Toolkit.Windows;
using Newtonsoft.Json;
using Prism.Commands;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace SelviRa.DDSComponents.ViewModels
{
  internal class DdsSendData : InvokableBase
  {
    /// <summary>
    /// Pack URI of the style dictionary; templateDic is static, so the dictionary is loaded once
    /// and shared by every instance.
    /// </summary>
    private const string TemplateUri = "pack://application:,,,/SelviRa.DDSComponents;component/Resource/Styles/DDSComponentsStyles.xaml";
    /// <summary>
    /// Refreshed from RelevanceControllerGuid by loadIcdMsgs and ExportProperties; null when the
    /// design has no matching item.
    /// </summary>
    private ILogicDesignItem fatherController;
    private static System.Windows.ResourceDictionary templateDic = new ResourceDictionary()
    {
        Source = new Uri(TemplateUri)
    };


    /// <summary>
    /// Not serialized: it is refilled from the parent controller each time the editor is built or
    /// the block is exported, and other blocks read it through GetAttribute.
    /// </summary>
    [JsonIgnore]
    public List<MsgDds> sendMsgs { get; set; }

    private MsgDataBindingEditorViewModel dataMsgEditorViewModel;
    /// <summary>
    /// After OK it holds exactly one entry, mapping the selected message guid to itself; exposed as
    /// the "selectMsgDir" attribute.
    /// </summary>
    public Dictionary<string, string> selectMsgDir = new Dictionary<string, string>();
    /// <summary>
    /// The persisted binding state: selected message guid, data type, hex data, and signal bindings
    /// keyed by signal guid and by name.
    /// </summary>
    public MsgDataBindingEditInfo msgDataBindingEditInfo = new MsgDataBindingEditInfo();

    [CloneParameter(Model.Attributes.CloneMode.Text)]
    [JsonIgnore]
    public MsgDataBindingEditorViewModel DataMsgEditorViewModel
    {
      get
      {
        // Every read rebuilds the editor view model from the current parent messages, so a binding
        // always gets a fresh instance built on the same msgDataBindingEditInfo.
        loadIcdMsgs();
        return dataMsgEditorViewModel;
      }
      set
      {
        dataMsgEditorViewModel = value;
        RaisePropertyChanged("DataMsgEditorViewModel");
      }
    }

    private string selectMsgName;
    public string SelectMsgName
    {
      get { return selectMsgName; }
      set { SetProperty(ref selectMsgName, value); }
    }


    /// <summary>
    /// 加载Icd中的数传
    /// </summary>
    private void loadIcdMsgs()
    {
      // Stays empty when there is no design, no parent controller or no sendMsgs, and the editor
      // is still built over the empty list.
      ObservableCollection<MsgDataInfoViewModel> icdMsgsVMs = new ObservableCollection<MsgDataInfoViewModel>();

      if(LogicDesign != null)
      {
        fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
        if(fatherController != null)
        {
          // The explicit cast accepts a List<MsgDds> or null; any other attribute type throws
          // InvalidCastException.
          sendMsgs = (List<MsgDds>)fatherController.GetAttribute("sendMsgs");
          if (sendMsgs != null)
          {
            foreach (var item in sendMsgs)
            {
              // Messages without signals are not offered in the editor.
              if (item.msg.SignalInMsgs.Count > 0)
              {
                icdMsgsVMs.Add(new MsgDataInfoViewModel(item.msg, this));
              }
            }
          }
        }
      }
      


      dataMsgEditorViewModel = new MsgDataBindingEditorViewModel(msgDataBindingEditInfo, icdMsgsVMs, this);
      // Null when the editor has no selected message.
      SelectMsgName = dataMsgEditorViewModel.SelectMsg?.Name;
    }


    private VariableInfoModel _VarialbeItem;
    public VariableInfoModel VarialbeItem
    {
      get { return _VarialbeItem; }
      set { SetProperty(ref _VarialbeItem, value); }
    }

    public string SelectGuid
    {
      // The setter does not store the assigned value; it re-resolves VarialbeItem from the guid
      // already held in msgDataBindingEditInfo.
      get { return msgDataBindingEditInfo.selectMsgGuid; }
      set
      {
        changeSendVarialbeItem();
      }
    }

    private void changeSendVarialbeItem()
    {
      if(LogicDesign == null)
      {
        return;
      }
      // Scans design variables; if several share the guid the last one wins, and with no match
      // VarialbeItem keeps its previous value.
      foreach (var item in LogicDesign.GetVariables(true, true))
      {
        if(item.Guid == msgDataBindingEditInfo.selectMsgGuid)
        {
          VarialbeItem = item;
          RaisePropertyChanged("VarialbeItem");
        }
      }
    }
      



    private DelegateCommand<System.Windows.Window> _OkCommand;
    [CloneParameter(Model.Attributes.CloneMode.Text)]
    [JsonIgnore]
    public DelegateCommand<System.Windows.Window> OkCommand
    {
      get
      {
        if (_OkCommand == null)
        {
          // OK rebuilds both binding dictionaries from the editor rows after clearing them, so
          // signals no longer shown leave no stale bindings; rows with repeated keys overwrite
          // earlier ones.
          _OkCommand = new DelegateCommand<System.Windows.Window>((wins) =>
          {
            var bindingDict = msgDataBindingEditInfo.signalBindingInfoDict;
            var bindingDictName = msgDataBindingEditInfo.signalBindingInfoDictName;
            bindingDict.Clear();
            bindingDictName.Clear();
            selectMsgDir.Clear();
            // selectMsgDir was just cleared, so this always adds; a null selectMsgGuid makes
            // ContainsKey throw ArgumentNullException.
            if (!selectMsgDir.ContainsKey(msgDataBindingEditInfo.selectMsgGuid))
            {
              selectMsgDir.Add(msgDataBindingEditInfo.selectMsgGuid, msgDataBindingEditInfo.selectMsgGuid);
            }
            foreach (var item in dataMsgEditorViewModel.SignalInMsgBindingViewModels)
            {
              bindingDict[item.SignalInMsgViewModel.Guid] = item.SignalBindingInfoViewModel.signalBindingInfo;
              bindingDictName[item.SignalBindingInfoViewModel.Name] = item.SignalBindingInfoViewModel.signalBindingInfo;
            }
            SelectMsgName = dataMsgEditorViewModel.SelectMsg?.Name;
            // Only a SettingView is closed; the type check also rejects null.
            if (wins != null && wins is SettingView)
            {
              wins.Close();
            }
          });
        }
        return _OkCommand;
      }
    }

    private DelegateCommand<System.Windows.Window> _CancelCommand;
    [CloneParameter(Model.Attributes.CloneMode.Text)]
    [JsonIgnore]
    public DelegateCommand<System.Windows.Window> CancelCommand
    {
      get
      {
        if (_CancelCommand == null)
        {
          _CancelCommand = new DelegateCommand<System.Windows.Window>((wins) =>
          {
            // Cancel does not rebuild the binding dictionaries, selectMsgDir or SelectMsgName.
            if (wins != null)
            {
              wins.Close();
            }
          });
        }
        return _CancelCommand;
      }
    }

    public DdsSendData() : base()
    {
      // Looked up by key; `as` yields null when the resource is not a ControlTemplate.
      ViewTemplate = templateDic["DdsSendDataViewTemplate"] as ControlTemplate;
      SettingTemplate = templateDic["DdsSendDataSettingTemplate"] as ControlTemplate;
      ComponentStyle = Core.Helpers.ComponentViewStyle.Top;
      IsResize = false;
    }

    public override object GetAttribute(string AttributeName)
    {
      switch (AttributeName)
      {
        // Any other attribute name returns null.
        case "sendMsgs": return this.sendMsgs; 
        case "selectMsgDir":return this.selectMsgDir;
        default: break;
      }
      return null;
    }

    public override ElementModel ExportProperties(ElementModel dataModel = null)
    {
      // sendMsgs is refreshed first so that the message match below uses the parent's current
      // list.
      if (LogicDesign != null)
      {
        // As in loadIcdMsgs, a missing parent controller is skipped.
        fatherController = LogicDesign.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault();
        if (fatherController != null)
        {
          sendMsgs = (List<MsgDds>)fatherController.GetAttribute("sendMsgs");
        }
      }
      var model = new DdsSendDataModel();
      base.ExportProperties(model);
      model.msgDataBindingEditInfo = msgDataBindingEditInfo;
      if (sendMsgs != null)
      {
        foreach (var item in sendMsgs)
        {
          // Picks the first message whose guid equals the selection; with no match sendMsg stays
          // null and ResourceService then emits no code.
          if(item.msg.Guid == msgDataBindingEditInfo.selectMsgGuid)
          {
            model.sendMsg = item;
            break;
          }
        }
      }
      // The same lookup again; fatherGuid stays null without a design or parent controller.
      model.fatherGuid = LogicDesign?.TotalInvItems.Where(x => x.Guid == RelevanceControllerGuid).FirstOrDefault()?.Guid;
      return model;
    }


    /// <summary>
    /// 获取当前模块绑定的所有消息guid
    /// </summary>
    /// <param name="Keys"></param>
    /// <returns></returns>
    public override List<string> GetVariableChangeList(List<string> Keys = null)
    {
      var changeList = base.GetVariableChangeList(Keys);
      if(!string.IsNullOrEmpty(msgDataBindingEditInfo.selectMsgGuid))
      {
        // Adds the selected message guid so that changes to that message are reported for this
        // block too.
        changeList.Add(msgDataBindingEditInfo.selectMsgGuid);
      }
      return changeList;
    }





    public override string CheckError(string ErrorText = null)
    {
      // The error text is reset before each check, so a fixed error clears.
      this.ErrorText = "";
      if(string.IsNullOrEmpty(msgDataBindingEditInfo.selectMsgGuid))
      {
        this.ErrorText = "未选择消息";
      }

      foreach (var item in msgDataBindingEditInfo.signalBindingInfoDict)
      {
        // A signal counts as unassigned when it neither keeps its original value nor has a binding
        // expression. With no selected message and one such signal, the later message replaces the
        // first, and only one error is reported.
        if (item.Value.isUseOriginalValue == false && string.IsNullOrEmpty(item.Value.bindingVarExp))
        {
          this.ErrorText = "发送的消息存在未赋值的信号";
          break;
        }
      }

      return base.CheckError(this.ErrorText);
    }

    public override List<ICodeResourceService> GetCodeResourceServices(ElementModel DataModel)
    {
      List<ICodeResourceService> services = new List<ICodeResourceService>();
      // A single service is built from the exported model, not from this live view model.
      ResourceService service = new ResourceService(DataModel);

      services.Add(service);
      return services;
    }

    public class ResourceService : IPyCodeResourceService
    {
      private DdsSendDataModel dataModel;

      /// <summary>
      /// Reads the properties written by ExportProperties by name, so those names must match on
      /// both sides.
      /// </summary>
      public ResourceService(ElementModel DataModel)
      {
        dataModel = new DdsSendDataModel();
        dataModel.Guid = DataModel.GetProperty<string>("Guid");
        dataModel.Name = DataModel.GetProperty<string>("Name");
        dataModel.msgDataBindingEditInfo = DataModel.GetProperty<MsgDataBindingEditInfo>("msgDataBindingEditInfo");
        dataModel.sendMsg = DataModel.GetProperty<MsgDds>("sendMsg");
        dataModel.fatherGuid = DataModel.GetProperty<string>("fatherGuid");
      }

      /// <summary>
      /// Both lists are new and empty on every access.
      /// </summary>
      public List<LibResource> DependentLibs => new List<LibResource>();

      public List<VariableInfoModel> InternalVariables => new List<VariableInfoModel>();


      public BlockResourceModel GetBlockResourceModel(ICodeManagementService varManageService)
      {
        // Without a management service the block carries null code; otherwise a null snippet
        // becomes "".
        if (varManageService == null)
        {
          return new BlockResourceModel(dataModel.Guid, dataModel.Name, null);
        }

        var ResultCodeSnippet = GetLogicCodeSnippet(varManageService);


        // The body is indented one level for the enclosing block.
        ResultCodeSnippet = varManageService.Indent(ResultCodeSnippet, 1);

        return new BlockResourceModel(dataModel.Guid, dataModel.Name, ResultCodeSnippet ?? "");
      }

      public string GetImportCodeSnippet(ICodeManagementService varManageService)
      {
        return "";
      }

      public string GetLogicCodeSnippet(ICodeManagementService varManageService)
      {

        string codeSnippet = "";

        var sendDataVarName = "sendData";  //发送数据的消息体变量名


        // The controller variable is looked up by the exported fatherGuid.
        var icdControllerVarName = varManageService.GetVarName(dataModel.fatherGuid);

        string msgName = "";

        MsgDataInfo sendMsg = new MsgDataInfo(); //发送消息的信号


        // An export with no matched message generates no code.
        if (dataModel.sendMsg == null)
        {
          return codeSnippet;
        }
        sendMsg = dataModel.sendMsg.msg;
        msgName = dataModel.sendMsg.msg.Name;


        // UseOriginal sends the stored hex data as-is. With controller variable c and message M
        // the last line is c.Publish_Data("M",sendData).
        if (dataModel.msgDataBindingEditInfo.dataType == MsgDataType.UseOriginal)
        {
          codeSnippet += "\r\n" +
         sendDataVarName + "=unhex(\"" + dataModel.msgDataBindingEditInfo.hexData + "\")" + "\r\n" +
         icdControllerVarName + ".Publish_Data(\"" + msgName + "\"," + sendDataVarName + ")" + "\r\n"
         ;
        }
        else
        {
          //绑定的消息的变量名
          string msgDataName = varManageService.GetVarName(sendMsg.Guid);


          //绑定信号
          int i = 0;
          string setSignalValueCode = "";
          foreach (var item in sendMsg.SignalInMsgs)
          {
            // Index i pairs the n-th signal with member GetObjectMemberName(n), so signal order
            // decides which member each value goes to.
            string valueStr = msgDataName + "." + CodeGeneratorCoreHelper.GetObjectMemberName(i);

            setSignalValueCode += CodeGeneratorCoreHelper.SetSignalValueCode(item, valueStr, dataModel.msgDataBindingEditInfo.signalBindingInfoDict);

            i++;
          }

          codeSnippet += setSignalValueCode;

          // Encodes the filled message into sendData, using the variable names of the selected
          // message and of the ICD guid derived from it, then publishes it as in the raw branch.
          codeSnippet += "\r\n" +
          //格式转化
          CodeGeneratorCoreHelper.GetEncodeCodes(sendMsg, varManageService.GetVarName(dataModel.msgDataBindingEditInfo.selectMsgGuid), sendDataVarName, varManageService.GetVarName(CodeGeneratorCoreHelper.GenIcdGuid(dataModel.msgDataBindingEditInfo.selectMsgGuid))) + "\r\n" +
          icdControllerVarName + ".Publish_Data(\"" + msgName + "\"," + sendDataVarName + ")" + "\r\n"
          ;
        }



        return codeSnippet;
        
      }
    }
  }
}
