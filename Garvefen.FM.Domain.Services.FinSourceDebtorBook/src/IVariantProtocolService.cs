/*
 * Declares the review of a variant for one region: reading its protocol transfer record, sending
 * it to testing with a comment, and rejecting or accepting it with a comment.
 */
using Garvefen.FM.Domain;

namespace Garvefen.FM.Domain.Services.FinSourceDebtorBook
{
    /// <summary>
    /// Рассмотрение вариантов долговой книги по районам.
    /// </summary>
    public interface IVariantProtocolService
    {
        T_S_ProtocolTransfer GetStatus(int variantId, int regionId);
        T_S_ProtocolTransfer ToTest(int variantId, int regionId, string comment);
        void Reject(int variantId, int regionId, string comment);
        void Accept(int variantId, int regionId, string comment);
    }
}
