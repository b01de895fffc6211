using System;
using LORVITRA.Exceptions;
using System.Resources;
using LORVITRA.Text;
using System.Data.SqlClient;

namespace LORVITRA.Data
{
	/// <summary>
	/// Helper class for parsing SQL batches
	/// </summary>
	internal class SqlBatchParser
	{
		/// <summary>
		/// The parser works on one text and one batch, and appends each statement it finds to that
		/// batch's Statements.
		/// </summary>
		private SqlBatch	_Batch;
		private string		_BatchText;
		private int			_Index;

		// '     string literal
		// "     string literal
		// ]     bracketed column/table name
		private char		_QuoteType;

		// /     /* */ block comment
		// -     -- line comment
		private char		_CommentType;

		/// <summary>
		/// Index where the statement being collected starts; after a delimiter it points just past
		/// the delimiter token.
		/// </summary>
		private int			_StatementStartIndex;

		
		/// <summary>
		/// Private constructor to prevent instantiation
		/// </summary>
		/// <param name="batch">The batch being parsed</param>
		/// <param name="batchText">Batch text to parse</param>
		private SqlBatchParser(SqlBatch batch, string batchText)
		{
			if (batch == null) throw new ArgumentNullException("batch");
			if (batchText == null || batchText.Length == 0) throw new ArgumentNullException("batchText");

			_Batch = batch;
			_BatchText = batchText;

		}


		/// <summary>
		/// Checks whether a quote has ended. If so, changes state accordingly.
		/// </summary>
		private void CheckEndOfQuote()
		{
			// There is no escape handling: a doubled quote such as '' closes the literal and at
			// once opens a new one, which gives the same split result.
			if (_BatchText[_Index] == _QuoteType)
			{
				_Index++;
				_QuoteType = '\0';
				return;
			}
			else
			{
				_Index++;
				return;
			}
		}



		/// <summary>
		/// Checks whether a comment has ended. If so, changes state accordingly.
		/// </summary>
		private void CheckEndOfComment()
		{
			if (_CommentType == '-')
			{
				// A line comment ends at the first CR or LF, and that character is consumed too.
				if (_BatchText[_Index] == '\n' || _BatchText[_Index] == '\r')
				{
					_Index++;
					_CommentType = '\0';
					return;
				}
				else
				{
					_Index++;
					return;
				}
			}
			else if (_CommentType == '/')
			{
				if (_BatchText[_Index] == '*')
				{
					// The bounds check lets an unclosed block comment run to the end of the text
					// without reading past it.
					if (_Index+1 < _BatchText.Length && _BatchText[_Index+1] == '/')
					{
						_Index+= 2;
						_CommentType = '\0';
						return;
					}
					else
					{
						_Index ++;
						return;
					}
				}
				else
				{
					_Index ++;
					return;
				}
			}
			else throw new InternalException("Internal exception, unknown comment type");
		}



		/// <summary>
		/// Starts a bracketed identifier (column/table name quote)
		/// </summary>
		private void StartIdentifierQuote()
		{
			// A bracketed name closes on ']', so a delimiter word inside brackets is never treated
			// as a separator.
			_QuoteType = ']';
			_Index++;
		}



		/// <summary>
		/// Starts a string literal quote
		/// </summary>
		private void StartStringQuote()
		{
			_QuoteType = _BatchText[_Index];
			_Index++;
		}



		/// <summary>
		/// Skips whitespace
		/// </summary>
		private void SkipWhiteSpace()
		{
			while (_Index < _BatchText.Length && char.IsWhiteSpace(_BatchText[_Index]))
				_Index++;
		}



		/// <summary>
		/// Handles tokens
		/// </summary>
		private void HandleToken()
		{
			// Right, this is the complicated part. We need to read tokens, either to end of string,
			// or to whitespace.
			int start = _Index;
			// Tokens are runs of letters, digits and dots, so "GO;" or "GO1" never match "GO", but
			// "GO" followed by whitespace or a comment does.
			while (_Index < _BatchText.Length &&
				(char.IsLetterOrDigit(_BatchText[_Index]) || _BatchText[_Index] == '.'))
				_Index++;

			// Did we get a token?
			if (_Index > start)
			{
				// Yes -- so check if it's our delimiter. Don't forget to validate by case.

				string token = _BatchText.Substring(start, _Index - start);

				bool isToken = false;
				// SqlBatchOptions.Default turns on case-insensitive matching, so "go" and "Go"
				// also split when it is set.
				if ((_Batch.Options & SqlBatchOptions.Default) != 0)
					isToken = (token.Trim().ToUpper() == _Batch.Delimiter.ToUpper());
				else
					isToken = (token.Trim() == _Batch.Delimiter);

				// take care of the code depending on whether it is a token or not
				if (isToken)
				{
					// It is -- so we're at the end of a statement
					this.EndStatement(start);
					// and the start of the next one
					this.StartStatement(_Index);
					return;
				}
			}
			else
			{
				// A character that is not part of a token is skipped on its own so the main loop
				// always makes progress.
				_Index++;
			}
		}



		/// <summary>
		/// Ends the current statement as of the specified index
		/// </summary>
		/// <param name="index">The index in the batch text where the statement ends</param>
		private void EndStatement(int index)
		{
			if (_StatementStartIndex < index)
			{
				string statement = _BatchText.Substring(_StatementStartIndex, index - _StatementStartIndex);
				// Only line breaks are trimmed, so indentation on the first line of a statement is
				// kept.
				statement = statement.TrimStart(new char [] { '\n', '\r' }).TrimEnd(new char[] { '\n', '\r' });
				// Statements made only of whitespace, for example between two delimiters in a row,
				// are dropped.
				if (statement.Trim().Length > 0)
					_Batch.Statements.Add(statement);
			}
		}



		/// <summary>
		/// Starts a statement at the specified index
		/// </summary>
		/// <param name="index">The index in the batch text where the statement starts</param>
		private void StartStatement(int index)
		{
			_StatementStartIndex = index;
		}



		/// <summary>
		/// Starts a comment
		/// </summary>
		/// <param name="commentType">The type of comment, '/' for a block comment or '-' for a line comment</param>
		private void StartComment(char commentType)
		{
			_CommentType = commentType;
			_Index += 2;
		}



		/// <summary>
		/// Runs the parser
		/// </summary>
		private void Run()
		{
			_Index = 0;
			_StatementStartIndex = 0;
			_CommentType = '\0';
			_QuoteType = '\0';

			// Quote and comment state is checked before anything else, so delimiters inside
			// strings or comments never split the text.
			StartStatement(0);

			// Main parsing loop
			while (_Index < _BatchText.Length)
			{
				// if we are in a string, check for string end
				if (_QuoteType != '\0')
				{
					CheckEndOfQuote();
				}

				// otherwise, if we are in a comment, check for comment end
				else if (_CommentType != '\0')
				{
					CheckEndOfComment();
				}

				// check for quotes, comments and token chars
				else if (_BatchText[_Index] == '[')
				{
					StartIdentifierQuote();
				}
				else if (_BatchText[_Index] == '\'' || _BatchText[_Index] == '"')
				{
					StartStringQuote();
				}
				else if (char.IsWhiteSpace(_BatchText[_Index]))
				{
					SkipWhiteSpace();
				}
				// comment handling is a comment if we have an additional character
				else if (_BatchText[_Index] == '-' && _Index+1 < _BatchText.Length && _BatchText[_Index+1] == '-')
				{
					StartComment('-');
				}
				else if (_BatchText[_Index] == '/' && _Index+1 < _BatchText.Length && _BatchText[_Index+1] == '*')
				{
					StartComment('/');
				}
				else
				{
					HandleToken();
				}
			}

			// run anything left in buffer
			EndStatement(_Index);
		}



		/// <summary>
		/// Parses the specified batch text
		/// </summary>
		/// <param name="batch">The SQL batch to parse</param>
		/// <param name="batchText">The SQL batch text to parse</param>
		public static void Parse(SqlBatch batch, string batchText)
		{
			if (batch == null) throw new ArgumentNullException("batch");
			if (batchText == null || batchText.Length == 0) throw new ArgumentNullException("batchText");

			SqlBatchParser parser = new SqlBatchParser(batch, batchText);
			parser.Run();
		}
	}
}
