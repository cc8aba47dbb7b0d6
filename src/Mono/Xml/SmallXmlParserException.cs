/*
 * Exception that keeps the line and column where XML parsing failed and adds them to its message
 * as "msg. At (line,column)".
 */
namespace Mono.Xml {
	class SmallXmlParserException : System.SystemException {
		int line;
		int column;
		
		public SmallXmlParserException (string msg, int line, int column) : base (string.Format ("{0}. At ({1},{2})", msg, line, column))
		{
			this.line = line;
			this.column = column;
		}

		public int Line {
			get { return line; }
		}

		public int Column {
			get { return column; }
		}
	}
}
