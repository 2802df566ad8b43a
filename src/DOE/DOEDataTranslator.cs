namespace DOE {
    /// <summary>
    /// Something whose fields a DOEDataProcessor reads or writes.
    /// </summary>
    public interface DOEDataTranslator {
        void Translate(DOEDataProcessor p);
    }
}
