// スタブ: Revit API (RevitAPI.dll) のトランザクションとエラー処理 (Transaction, TransactionStatus, FailureHandlingOptions,
// IFailuresPreprocessor, FailuresAccessor, FailureMessageAccessor, FailureDefinitionId, FailureProcessingResult,
// FailureSeverity) の代わり。元に戻す仕組みは無いため、RollBack は状態を変えるだけです。
using System;
using System.Collections.Generic;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public enum TransactionStatus
    {
        Uninitialized,
        Started,
        RolledBack,
        Committed,
        Pending,
        Error,
        Proceed,
    }

    public enum FailureProcessingResult
    {
        Continue,
        ProceedWithCommit,
        WaitForUserInput,
        ProceedWithRollBack,
    }

    public enum FailureSeverity
    {
        None,
        Warning,
        Error,
        DocumentCorruption,
    }

    public interface IFailuresPreprocessor
    {
        FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor);
    }

    public class FailureDefinitionId : IEquatable<FailureDefinitionId>
    {
        public FailureDefinitionId(Guid guid)
        {
            Guid = guid;
        }

        public Guid Guid { get; }

        public bool Equals(FailureDefinitionId other) => other is object && other.Guid == Guid;

        public override bool Equals(object obj) => Equals(obj as FailureDefinitionId);

        public override int GetHashCode() => Guid.GetHashCode();

        public override string ToString() => Guid.ToString();

        public static bool operator ==(FailureDefinitionId a, FailureDefinitionId b) => a is null ? b is null : a.Equals(b);

        public static bool operator !=(FailureDefinitionId a, FailureDefinitionId b) => !(a == b);
    }

    public static class BuiltInFailures
    {
        /// <summary>エネルギー解析の失敗定義。Id は Revit の値を持たないため、このスタブで決めた固定値です。</summary>
        public static class EnergyAnalysisFailures
        {
            public static FailureDefinitionId RoomNotUpperBoundedByElement { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000001"));

            public static FailureDefinitionId NoRoofsSpacesBoundingWarn { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000002"));

            public static FailureDefinitionId NoSpaces { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000003"));

            public static FailureDefinitionId NoSpacesWarn { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000004"));

            public static FailureDefinitionId NoSpaceBoundingElements { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000005"));

            public static FailureDefinitionId NoSpaceBoundingElementsWarn { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000006"));

            public static FailureDefinitionId UndefinedSpaces { get; } = new FailureDefinitionId(new Guid("6f1b1b0c-4a4e-4c43-9d3c-000000000007"));
        }
    }

    public class FailureMessageAccessor
    {
        public FailureMessageAccessor(FailureDefinitionId definitionId, FailureSeverity severity, string description)
        {
            DefinitionId = definitionId;
            Severity = severity;
            Description = description;
        }

        private FailureDefinitionId DefinitionId { get; }

        private FailureSeverity Severity { get; }

        private string Description { get; }

        public FailureDefinitionId GetFailureDefinitionId() => DefinitionId;

        public FailureSeverity GetSeverity() => Severity;

        public string GetDescriptionText() => Description;
    }

    public class FailuresAccessor
    {
        private readonly List<FailureMessageAccessor> messages = new List<FailureMessageAccessor>();

        public FailuresAccessor(IEnumerable<FailureMessageAccessor> messages)
        {
            this.messages.AddRange(messages);
        }

        public IList<FailureMessageAccessor> GetFailureMessages() => messages.ToList();

        public void DeleteWarning(FailureMessageAccessor failure)
        {
            if (failure.GetSeverity() != FailureSeverity.Warning)
            {
                throw new ArgumentException("The failure is not a warning.", nameof(failure));
            }

            messages.Remove(failure);
        }
    }

    public class FailureHandlingOptions
    {
        private IFailuresPreprocessor preprocessor;

        public FailureHandlingOptions SetFailuresPreprocessor(IFailuresPreprocessor preprocessor)
        {
            this.preprocessor = preprocessor;
            return this;
        }

        public IFailuresPreprocessor GetFailuresPreprocessor() => preprocessor;
    }

    public partial class Transaction : IDisposable
    {
        private FailureHandlingOptions failureHandlingOptions = new FailureHandlingOptions();

        private TransactionStatus status = TransactionStatus.Uninitialized;

        public Transaction(Document document)
            : this(document, null)
        {
        }

        public Transaction(Document document, string name)
        {
            Document = document ?? throw new ArgumentNullException(nameof(document));
            Name = name;
        }

        public Document Document { get; }

        public string Name { get; }

        public TransactionStatus Start()
        {
            if (status == TransactionStatus.Started || Document.IsModifiable)
            {
                throw new InvalidOperationException("The document is already being modified.");
            }

            Document.IsModifiable = true;
            return status = TransactionStatus.Started;
        }

        public TransactionStatus Commit() => end(TransactionStatus.Committed);

        public TransactionStatus RollBack() => end(TransactionStatus.RolledBack);

        public TransactionStatus GetStatus() => status;

        public bool HasStarted() => status == TransactionStatus.Started;

        public FailureHandlingOptions GetFailureHandlingOptions() => failureHandlingOptions;

        public void SetFailureHandlingOptions(FailureHandlingOptions options) => failureHandlingOptions = options;

        public void Dispose()
        {
            if (status == TransactionStatus.Started)
            {
                RollBack();
            }
        }

        private TransactionStatus end(TransactionStatus newStatus)
        {
            if (status != TransactionStatus.Started)
            {
                throw new InvalidOperationException("The transaction has not been started.");
            }

            Document.IsModifiable = false;
            return status = newStatus;
        }
    }

    public class ElementSet : System.Collections.IEnumerable
    {
        private readonly List<Element> items = new List<Element>();

        public int Size => items.Count;

        public bool IsEmpty => items.Count == 0;

        public bool Insert(Element element)
        {
            if (items.Contains(element))
            {
                return false;
            }

            items.Add(element);
            return true;
        }

        public System.Collections.IEnumerator GetEnumerator() => items.GetEnumerator();
    }
}
