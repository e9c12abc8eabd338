/*
 * Carries a result code, its predefined message, an optional extra summary and any returned data
 * from a business call. Each instance builds its own table of known codes in descending order.
 * Setting Code looks the value up by binary search, then either adopts the predefined entry or
 * wraps an unknown code with an empty message. ToString joins the message and the summary, and
 * Type classifies the code as an error, a warning or a message.
 */
using System;
using System.Collections;

namespace BelleRia.Base {
  public class ReturnCode {
    //预定义的返回值项
    private class Item {
      private int code=0;
      private string message=null;
      /// <summary>
      /// Immutable code/message pair. The parameterless form gives code 0 and a null message, which
      /// serves as the placeholder until the constructor sets a real code.
      /// </summary>
      public Item() {
      }
      public Item(int code,string message) {
        this.code=code;
        this.message=message;
      }
      public int Code {
        get { return code; }
      }
      public string Message {
        get { return message; }
      }
    }
    private const string space = "-";

    /// <summary>
    /// Entries must stay in strictly descending code order because fastSearch relies on it. A code
    /// inserted out of place may no longer be found, and it would then get an empty message.
    /// </summary>
    private ArrayList messageMap = new ArrayList();
    private Item currItem = new Item();
    private string summary = null;
    private object returnData;

    /// <summary>
    /// Every new ReturnCode rebuilds the whole table, so adding a code here affects all instances
    /// created afterwards.
    /// </summary>
    public ReturnCode() {
      //返回成功
      messageMap.Add( new Item(   100,"处理成功!") );
      messageMap.Add( new Item(   99,"指定查询返回的结果为空!") );
      messageMap.Add( new Item(   0,"") );

      //返回错误
      messageMap.Add( new Item(  -100,"未知数据库系统级错误!") );
      messageMap.Add( new Item(  -101,"数据库不存在或连接失败!") );
      messageMap.Add( new Item(  -102,"数据库关闭失败!") );
      messageMap.Add( new Item(  -110,"数据库执行脚本存在语法错误!") );
      messageMap.Add( new Item(  -111,"数据库缓存数据加载失败!") );
      messageMap.Add( new Item(  -121,"数据表不存在!") );
      messageMap.Add( new Item(  -131,"字段名称不存在!") );
      messageMap.Add( new Item(  -132,"插入记录动作造成表内记录唯一键重复!") );
      messageMap.Add( new Item(  -141,"指定记录不存在或已删除(删除动作下)!") );
      messageMap.Add( new Item(  -142,"指定记录不存在或已删除(修改动作下)!") );

      messageMap.Add( new Item(  -200,"未知业务级错误!") );
      messageMap.Add( new Item(  -201,"发现非法参数!") );

      messageMap.Add( new Item(  -999,"未知应用程序错误!") );
      messageMap.Add( new Item(  -1000,"未知的应用程序异常,请与程序开发商联系!") );
      messageMap.Add( new Item(  -1001,"流程已有后续操作,无法进行撤销动作!") );
      messageMap.Add( new Item(  -1002,"只有流程启动人员才能撤销此流程!") );
      messageMap.Add( new Item(  -1003,"流程步骤未定义,无法启动该流程!") );
      messageMap.Add( new Item(  -1004,"新增记录存在唯一键重复!") );
      messageMap.Add( new Item(  -1011,"选择了过多的记录!") );
      messageMap.Add( new Item(  -1100,"计费周期结束日期不能大于房间收费设置的结束计费日期!") );
      messageMap.Add( new Item(  -1101,"该房间没有设置费用标准!") );
      messageMap.Add( new Item(  -1102,"公式不合法,必须有费用_金额!") );
      messageMap.Add( new Item(  -1103,"=号后面必须有表达式!") );
      messageMap.Add( new Item(  -1104,"计费面积未设置!") );
      messageMap.Add( new Item(  -1105,"开始日期不能大于结束日期!") );
      messageMap.Add( new Item(  -1106,"开始日期不能小于第一次开始日期!") );
      messageMap.Add( new Item(  -1107,"计费时间重叠，已经存在该计费周期的费用!") );
      messageMap.Add( new Item(  -1108,"计费开始-结束日期必须是[收费标准-收取周期]的整数倍!") );
      messageMap.Add( new Item(  -1109,"不在固定月份范围内!") );
      messageMap.Add( new Item(  -1110,"没有设置收费对象!") );
      messageMap.Add( new Item(  -1111,"该收费对象已停用，请重新设置房间收费对象!") );
      messageMap.Add( new Item(  -1112,"本次的开始日期不能大于原始的结束日期!") );
      messageMap.Add( new Item(  -1113,"本次的结束日期不能小于原始的开始日期!") );
      messageMap.Add( new Item(  -1114,"请至少输入一个修改条件!") );
      messageMap.Add( new Item(  -1115,"费用标准的计算公式未设置!") );
      messageMap.Add( new Item(  -1116,"本次收费开始日期和上次收费结束日期没有连续!") );
      messageMap.Add( new Item(  -1117,"仪表类费用不能采用固定月收费方式!") );
      messageMap.Add( new Item(  -1118,"计费周期（即当天）必须大于计费开始日期减去提前的天数所在日期!") );
      messageMap.Add( new Item(  -1119,"费用标准的计算公式中有仪表_实际使用度数，其值不能为小于0" ) );
      messageMap.Add( new Item(  -1120,"费用标准的计算公式中有仪表_本次用量，其值不能为小于0") );
      messageMap.Add( new Item(  -1121,"费用标准的计算公式中有仪表_本次金额，其值不能为小于0"));
      messageMap.Add(new Item(-1122, "请检查收费标准公式"));
      messageMap.Add(new Item(-1123, "房间收费对象的收费比率不能为0!"));
      messageMap.Add(new Item(-1124, "房间相同收费项目、收费周期的预收应收已产生，不能计算应收款"));

      messageMap.Add( new Item(  -1201,"仪表费用标准未设置!") );
      messageMap.Add( new Item(  -1202,"仪表读数未录入!") );
      messageMap.Add( new Item(  -1203,"未定义计算公式!") );
      messageMap.Add( new Item(  -1204,"不是分摊计费表!") );
      messageMap.Add( new Item(  -1205,"未设置虚拟表的分摊对象!") );
      messageMap.Add( new Item(  -1206,"分摊虚拟表费用为0或未计算过!") );
      messageMap.Add( new Item(  -1207,"仪表已停用!") );
      messageMap.Add( new Item(  -1208,"当前抄表记录已审核，请重新下载或刷新!") );
      messageMap.Add( new Item(  -1209,"本次抄表日期小于上次抄表日期!") );
      messageMap.Add( new Item(  -1210,"数据已审核,不能删除!") );
      messageMap.Add( new Item(  -1211,"本次抄表读数小于上次抄表读数,且仪表未设回程!") );
      messageMap.Add( new Item(  -1212,"当前抄表日期不在计费周期内!") );
      messageMap.Add( new Item(  -1213,"计算公式中的仪表读数还没有!") );
      messageMap.Add( new Item( -1214, "该客户没有可核销的应收款记录!"));
      messageMap.Add( new Item(  -1215,"该仪表在本抄表周期内的费用已经计算过了!") );
      messageMap.Add( new Item(  -1216,"本应收日期的费用已经计算过且审核过了，必须月结或反审核才能重新计算!") );
      messageMap.Add( new Item(  -1217,"收费标准设置中的计算公式设置不正确!") );
      messageMap.Add( new Item(  -1218,"该计费周期内的费用已经核算且审核过了，不然就会产生重复数据!") );
      messageMap.Add(new Item(-1219, "仪表登记日期和抄表日期不能在同一天，抄表日期要大于仪表登记日期"));
      messageMap.Add(new Item(-1220, "没有对应的租金收费标准或计费周期不在合同租金有效期内!"));
      messageMap.Add(new Item(-1221, "应收租金金额为0，不能产生应收款项!"));
      
      messageMap.Add( new Item(  -1301,"已有房产设置为该户型,暂不能删除!") );
      messageMap.Add( new Item(  -1302,"相同流水号不能重复销账!") );

      messageMap.Add( new Item(  -7001,"商机编号参数错误!") );
      messageMap.Add( new Item(  -7002,"无报价单不能转为出单委托单!") );
      messageMap.Add( new Item(  -7003,"存在相同的出单委托单!") );

      messageMap.Add( new Item(  -8001,"地产支付金额已全部结转完毕") );
      messageMap.Add( new Item( -9876, "系统繁忙，请稍后再试!"));
      messageMap.Add( new Item(  -48439,"该发票已被其他操作员使用，不能重复使用!") );

      // Code is set before Summary because setting a known code clears the summary. The default
      // result is -999, with a summary that gets a "-" prefix.
      Code = -999;
      Summary = "-请与应用程序供应商联系!";
    }

    public int Code {
      get {
        return currItem.Code;
      }
      // A known code replaces currItem with the shared table entry and discards any earlier
      // summary. An unknown code such as 5 becomes a new item with an empty message, and the
      // current summary is kept.
      set {
        int index = fastSearch(value,messageMap);
        if(index >= 0 ) {
          currItem = (Item)messageMap[index];
          summary = null;
        } else
          currItem= new Item(value,"");
      }
    }


    public string Message {
      get {
        return currItem.Message;
      }
      // Setting Message leaves the predefined text unchanged. It overwrites the summary without
      // the "-" prefix, so ToString appends the given text directly.
      set {
        summary = value;
      }
    }

    public string Type {
      get {
        // Negative codes are errors, 100 and above are messages, and 0 to 99 are warnings. For
        // example, 99 (empty query result) gives "Warning".
        return Code<0? "Error":Code >=100? "Message":"Warning";
      }
    }

    public string Summary {
      get {
        return summary;
      }
      // Adds the separator in front of the value. For example, Summary = "x" after Code = -201
      // makes ToString return "发现非法参数!-x".
      set {
        summary= space + value;
      }
    }

    public override string ToString() {
        return Message + Summary;
    }

    public object ReturnData
    {
        get
        {
            return returnData;
        }
        set
        {
            returnData = value;
        }
    }

    /// <summary>
    /// Binary search over a list sorted from highest to lowest code. When the middle code is
    /// smaller than the target, the target lies earlier in the list, so high moves down. Searching
    /// for 100 first probes a negative code in the middle, lowers high step by step and ends at
    /// index 0. An absent code returns -1.
    /// </summary>
    private int fastSearch( int code,ArrayList list ) {
      int low = 0,i,
      high = list.Count - 1;
      while ( low <= high ) {
        i  = ( low + high ) / 2;
        if ( ((Item)list[i]).Code == code ) return i;
        if ( ((Item)list[i]).Code < code )
          high = i - 1;
        else
          low = i + 1;
      }
      return -1;
    }
  }
}
