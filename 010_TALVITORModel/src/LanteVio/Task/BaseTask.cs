/*
 * Describes one queued background task. BizCode picks the task kind, whose numbers are listed in
 * TaskConst, and TaskData carries that kind's payload as a string. RetryCount, a nullable
 * ExecuteTime and TaskStatus track retries and progress.
 */
using System;

namespace TALVITOR.Model.LanteVio.Task
{
    public class BaseTask
    {
        //账套
        public Int32 TId { get; set; }
        //业务代码
        public Int32 BizCode { get; set; }
        //关联业务编号
        public Int32 WorkerId { get; set; }
        //任务编号
        public string TaskId { get; set; }
        //具体任务数据
        public string TaskData { get; set; }
        //已重试次数
        public Int32 RetryCount { get; set; }
        //下次执行时间
        public DateTime? ExecuteTime { get; set; }
        //任务状态
        public Int32 TaskStatus { get; set; }
        //备注
        public string Memo { get; set; }
        //狗号
        public string DogNo { get; set; }
        //创建时间
        public DateTime CreateTime { get; set; }
    }
}
