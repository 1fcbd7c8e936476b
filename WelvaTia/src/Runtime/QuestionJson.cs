/*
 * Plain data classes that mirror an answer-sheet JSON document: a QuestionJson holds Sections,
 * each Section holds Questions, and a Question can hold Optionalquestioin entries. Property names
 * keep the lower-case spelling of the JSON keys for a serializer such as the imported
 * Newtonsoft.Json.
 */
using System;
using Newtonsoft.Json;

namespace WelvaTia.Runtime
{
    /// <summary>
    /// 答案卡json类型
    /// </summary>
    public class QuestionJson
    { 
        public string name { get; set; }
        /// <summary>
        /// 课程
        /// </summary>
        public string course { get; set; }
        /// <summary>
        /// Scores are kept as text here and in Section and Question, so any arithmetic needs
        /// parsing first.
        /// </summary>
        public string score { get; set; }
        public int sectionNum { get; set; }
        public int questionNum { get; set; }
        public bool existStem { get; set; }
        public Section[] sections { get; set; }
    }

    public class Section
    {
        /// <summary>
        /// Order values of the optional questions, held as strings.
        /// </summary>
        public string[] optionalQuestionsOrder { get; set; }
        public string category { get; set; }
        public bool isAdditionalQuestions { get; set; }
        public bool hasOptionalQuestion { get; set; }
        public string order { get; set; }
        public int questionNum { get; set; }
        public string score { get; set; }
        public bool isEachSelectScore { get; set; }
        public string eachSelectScore { get; set; }
        public string body { get; set; }
        public Question[] questions { get; set; }
    }

    public class Question
    {
        public string uuid { get; set; }
        public string category { get; set; }
        public int order { get; set; }
        public int contextId { get; set; }
        public string score { get; set; }
        public bool isOptionalQuestion { get; set; }
        public int subQuestionNum { get; set; }
        public string[] subQuestionItemMark { get; set; }
        public int questionNum { get; set; }
        public int chooseNum { get; set; }
        /// <summary>
        /// 选做题
        /// </summary>
        public Optionalquestioin[] optionalQuestioins { get; set; }

        /// <summary>
        /// 选项数量
        /// </summary>
        public int optionNum { get; set; }
        /// <summary>
        /// Typed as object, so the JSON value is taken in whatever shape it has; Newtonsoft.Json
        /// gives a primitive for a simple value and a JToken for an array or object.
        /// </summary>
        public object correct { get; set; }
        /// <summary>
        /// 漏选分
        /// </summary>
        public string missingScore { get; set; }
        /// <summary>
        /// Held as text, unlike the integer counts beside it.
        /// </summary>
        public string blankNum { get; set; }
        public string[] blankItemMark { get; set; }
        public String wordNum { get; set; }
    }

    public class Optionalquestioin
    {
        public string uuid { get; set; }
        public string order { get; set; }
        public int subQuestionNum { get; set; }
        public string[] subQuestionItemMark { get; set; }
    }
}
